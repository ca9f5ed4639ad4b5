/*
 * Asset of named string settings, indexed by name after deserialization so lookups need no scan of
 * the list; GetConfiguration returns null for an unknown name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GameConfigurationCollection : ScriptableObject, ISerializationCallbackReceiver {
    public List<GameConfigurationEntity> Settings = new List<GameConfigurationEntity>();
    private Dictionary<string, string> SettingsDic = new Dictionary<string, string>();

    public void OnAfterDeserialize() {
        foreach (var setting in Settings) {
            // A repeated name keeps the last value in the list.
            SettingsDic[setting.name] = setting.value;
        }
    }

    public void OnBeforeSerialize() {
    }

    public string GetConfiguration(string key) {
        return SettingsDic.ContainsKey(key)?SettingsDic[key]:null;
    }
}

[Serializable]
public class GameConfigurationEntity {
    public string name;
    public string value;
    public int id;
    public string description;
}
