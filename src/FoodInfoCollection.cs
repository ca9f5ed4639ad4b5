/*
 * Asset listing all foods; after Unity deserializes it, each food is indexed by Id in
 * FoodCacheDictionary for direct lookup.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FoodInfoCollection : ScriptableObject, ISerializationCallbackReceiver {
    public List<FoodInfo> Foods = new List<FoodInfo>();
    [NonSerialized]
    public Dictionary<int, FoodInfo> FoodCacheDictionary = new Dictionary<int, FoodInfo>();

    public void OnAfterDeserialize() {
        foreach (var food in Foods) {
            // Indexer assignment, so a repeated Id keeps the later food instead of throwing.
            FoodCacheDictionary[food.Id] = food;
        }
    }

    public void OnBeforeSerialize() { }
}
