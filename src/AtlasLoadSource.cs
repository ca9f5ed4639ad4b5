/// <summary>
/// Where an atlas's sprites are loaded from: the Resources folder or an asset bundle.
/// </summary>
public enum AtlasLoadSource
{
    Resources,
    AssetBundles
}
