using System;

/// <summary>
/// How the app shows a shop package: title, icon sprite, badges, and whether it is kept back
/// while a starter pack is on offer.
/// </summary>
[Serializable]
public class PackageAppData
{
    public string Title = string.Empty;
    public string SpriteName = string.Empty;
    public bool MostPopular;
    public bool BestPrice;
    public bool IsSale;
    public bool AfterStarterPack;
}
