/*
 * ScriptableObject that holds the character list and rebuilds an Id-keyed dictionary from that
 * list after each Unity deserialization.
 */
using System;
using System.Collections.Generic;
using Object = UnityEngine.Object;
using UnityEngine;
using Newtonsoft.Json;
using NaughtyAttributes;

public class CharacterInfoCollection : ScriptableObject, ISerializationCallbackReceiver
{
    public List<CharacterInfo> Characters = new List<CharacterInfo>();

    /// <summary>
    /// Excluded from JSON, and Unity does not serialize dictionaries, so this is filled only in
    /// OnAfterDeserialize.
    /// </summary>
    [JsonIgnore]
    public Dictionary<string, CharacterInfo> CharacterDic = new Dictionary<string, CharacterInfo>();

    public void OnAfterDeserialize()
    {
        // Entries are added or overwritten, never removed; with duplicate Ids the later list
        // element wins.
        foreach (var character in Characters)
        {
            CharacterDic[character.Id] = character;
        }
    }

    public void OnBeforeSerialize()
    {
        // do nothing
    }
}
