/*
 * Serializable record naming one atlas, its group and bundle, and the sprite keys it holds.
 */
using System.Collections.Generic;

[System.Serializable]
public class AtlasIndexInfo
{
    public string AtlasName;
    public string AtlasHash;
    public string AtlasGroup;
    public string BundleName;
    public List<string> SpriteList = new List<string>();
}
