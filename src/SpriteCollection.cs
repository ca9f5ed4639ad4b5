/*
 * A ScriptableObject that looks up sprites by name. OnEnable fills a name-keyed cache from the
 * serialized list, and a later sprite replaces an earlier one with the same name. GetSprite reads
 * from that cache and throws KeyNotFoundException for an unknown name.
 */
using NaughtyAttributes;
using System.Collections.Generic;
using UnityEngine;

public class SpriteCollection : ScriptableObject
{
    [SerializeField]
    [ReorderableList]
    private List<Sprite> Sprites;

    Dictionary<string, Sprite> _cacheDictionary = new Dictionary<string, Sprite>();

    public Sprite GetSprite(string spriteName)
    {
        return _cacheDictionary[spriteName];
    }

    private void OnEnable()
    {
        foreach (var sprite in Sprites)
        {
            _cacheDictionary[sprite.name] = sprite;
        }
    }

    [ContextMenu("Sort")]
    void SortCollection()
    {
        this.Sprites.Sort(delegate(Sprite x, Sprite y)
        {
            return x.name.CompareTo(y.name);
        });
    }
}
