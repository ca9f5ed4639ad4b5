/*
 * Holds the serialized list of atlas index entries and, after deserialization, builds a lookup
 * from atlas group and sprite key to atlas name. Bundle names are found by a linear scan of the
 * same list by group and atlas name.
 */
using System.Collections.Generic;
using UnityEngine;

public class AtlasIndexCollection : ScriptableObject, ISerializationCallbackReceiver
{
    public List<AtlasIndexInfo> AtlasIndexes = new List<AtlasIndexInfo>();
    /// <summary>
    /// Group, then sprite key, then atlas name. It is filled only in OnAfterDeserialize and is not
    /// serialized. If one sprite key appears in several atlases of a group, the last entry in
    /// AtlasIndexes wins.
    /// </summary>
    private Dictionary<string, Dictionary<string, string>> _spriteLookupDictionary = new Dictionary<string, Dictionary<string, string>>();

    public void OnBeforeSerialize()
    {
    }

    public void OnAfterDeserialize()
    {
        Dictionary<string, string> sprites;
        foreach (AtlasIndexInfo atlasIndex in AtlasIndexes)
        {
            if (!_spriteLookupDictionary.TryGetValue(atlasIndex.AtlasGroup, out sprites))
            {
                sprites = new Dictionary<string, string>();
                _spriteLookupDictionary.Add(atlasIndex.AtlasGroup, sprites);
            }

            foreach (string spriteHash in atlasIndex.SpriteList)
            {
                sprites[spriteHash] = atlasIndex.AtlasName;
            }
        }
    }

    public string GetAtlasName(AtlasManager.SpritePath spritePath)
    {
        Dictionary<string, string> sprites;
        if (!_spriteLookupDictionary.TryGetValue(spritePath.atlasGroup, out sprites))
        {
            return string.Empty;
        }

        string atlasName;
        // An unknown group returns an empty string, but a known group with an unknown sprite
        // leaves atlasName null.
        sprites.TryGetValue(spritePath.spritePath, out atlasName);
        return atlasName;
    }

    public string GetAtlasBundleName(AtlasManager.SpritePath spritePath)
    {
        foreach (AtlasIndexInfo atlasIndex in AtlasIndexes)
        {
            if (atlasIndex.AtlasGroup == spritePath.atlasGroup && atlasIndex.AtlasName == spritePath.atlasName)
            {
                return atlasIndex.BundleName;
            }
        }

        return string.Empty;
    }
}
