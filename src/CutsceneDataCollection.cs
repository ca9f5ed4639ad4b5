/*
 * CutsceneData is one editable cutscene record with its command list. CutsceneDataCollection is a
 * ScriptableObject that stores these records and, after Unity deserializes it, builds a name index
 * for fast lookup. The SendToUpdater inspector button builds a CutsceneDataUpdater on the
 * collection. The updater's constructor walks every cutscene and strips listed parameters from
 * matching commands, in place on the same CutsceneData objects the asset holds.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Linq;
using NaughtyAttributes;

/// <summary>
/// Serializable so Unity stores it inside the collection asset's Cutscenes list. Fields left unset
/// by a constructor keep the defaults below: owner "designer", type "master", status "1".
/// </summary>
[System.Serializable]
public class CutsceneData
{
    public int id = 0;
    public string name;

    public string owner = "designer";
    public string type = "master";
    public string episode = string.Empty;
    public string items = string.Empty;
    public string task = string.Empty;
    public string comment = string.Empty;
    public string note = string.Empty;
    public string status = "1";
    public List<CutsceneCommandData> data = new List<CutsceneCommandData>();

    public CutsceneData()
    {
    }

    /// <summary>
    /// Only id and name are set, so owner, type and the text fields keep their defaults.
    /// </summary>
    public CutsceneData(int id, string name)
    {
        this.id = id;
        this.name = name;
    }

    public CutsceneData(int id, string name, string owner, string type, string episode, string items = "",
        string task = "", string comment = "", string note = "")
    {
        this.id = id;
        this.name = name;
        this.owner = owner;
        this.type = type;
        this.episode = episode;
        this.items = items;
        this.task = task;
        this.comment = comment;
        this.note = note;
    }


    /// <summary>
    /// Leaves id at 0, so GetCutsceneDataById(0) may return this record or an earlier one with id
    /// 0.
    /// </summary>
    public CutsceneData(string name, string owner, string type, string episode, string items = "", string task = "",
        string comment = "", string note = "")
    {
        this.name = name;
        this.owner = owner;
        this.type = type;
        this.episode = episode;
        this.items = items;
        this.task = task;
        this.comment = comment;
        this.note = note;
    }

    public override string ToString()
    {
        return name;
    }
}

public class CutsceneDataCollection : ScriptableObject, ISerializationCallbackReceiver
{
    public List<CutsceneData> Cutscenes = new List<CutsceneData>();
    /// <summary>
    /// Ordinal comparison makes name lookups case-sensitive, so "Intro" and "intro" are different
    /// keys. The index is filled only in OnAfterDeserialize, so records added to Cutscenes at
    /// runtime are not found by name until the asset is deserialized again.
    /// </summary>
    private Dictionary<string, CutsceneData> _cutsceneLookup = new Dictionary<string, CutsceneData>(StringComparer.Ordinal);

    /// <summary>
    /// Returns null when the name is not in the index, because TryGetValue leaves the out value at
    /// its default.
    /// </summary>
    public CutsceneData GetCutsceneDataByName(string cutsceneName)
    {
        _cutsceneLookup.TryGetValue(cutsceneName, out var cutsceneData);
        return cutsceneData;
    }

    /// <summary>
    /// Linear scan over Cutscenes, not the name index. Returns the first record with a matching id,
    /// or null when none matches.
    /// </summary>
    public CutsceneData GetCutsceneDataById(int id)
    {
        return Cutscenes.Find(c => c.id == id);
    }

    public void OnBeforeSerialize()
    {
        
    }

    /// <summary>
    /// Rebuilds the index from scratch each time. On a duplicate name the first record in list
    /// order stays indexed, and each later one is only logged as an error.
    /// </summary>
    public void OnAfterDeserialize()
    {
        _cutsceneLookup.Clear();
        for (int i = 0; i < Cutscenes.Count; i++)
        {
            if (_cutsceneLookup.ContainsKey(Cutscenes[i].name))
            {
                Debug.LogError("Cutscene --> Same Key -->" + Cutscenes[i].name);
            }
            else
            {
                _cutsceneLookup.Add(Cutscenes[i].name, Cutscenes[i]);
            }
        }
    }

    /// <summary>
    /// NaughtyAttributes draws this method as a button in the inspector. All the work happens in
    /// the updater's constructor, which runs between the two log lines.
    /// </summary>
    [Button]
    public void SendToUpdater()
    {
        Debug.Log("Start");
        CutsceneDataUpdater updater = new CutsceneDataUpdater(this);
        Debug.Log("Done");
    }
}

public class CutsceneDataUpdater
{
    public List<string> DeletedCommands = new List<string>()
    {
        "CharacterKeepAfterCutscene",
        "NewTaskIntroduce",
        "SetItemVisualState",
        "StartFoodUnlockProcess"
    };

    public Dictionary<string, string> RenamedCutscenes = new Dictionary<string, string>
    {
        {"StartFoodUnlockProcess", "FoodUnlock"}
    };

    /// <summary>
    /// Maps a command name to the parameter keys to remove from every command with that name.
    /// </summary>
    public Dictionary<string, string[]> DeletedParameters = new Dictionary<string, string[]>
    {
        {"CharacterCreateAndSet", new string[] {"RotationX", "RotationZ"}}
    };

    private CutsceneDataCollection CutsceneDataCollection;

    /// <summary>
    /// Runs the migration immediately. Each cutscene in the collection is passed to
    /// DeleteParameters in list order.
    /// </summary>
    public CutsceneDataUpdater(CutsceneDataCollection cutsceneDataCollection)
    {
        this.CutsceneDataCollection = cutsceneDataCollection;

        foreach (CutsceneData cutsceneData in this.CutsceneDataCollection.Cutscenes)
        {
            DeleteParameters(cutsceneData);
        }
    }

    /// <summary>
    /// For a command named "CharacterCreateAndSet", the keys "RotationX" and "RotationZ" are
    /// removed from its parameters. Commands with any other name are untouched, and a key that is
    /// not present is simply skipped by Remove.
    /// </summary>
    private void DeleteParameters(CutsceneData cutsceneData)
    {
        for (int i = 0; i < cutsceneData.data.Count; i++)
        {
            if (DeletedParameters.ContainsKey(cutsceneData.data[i].commandName))
            {
                Debug.Log(cutsceneData.data[i].commandName);
                foreach (string paramKey in DeletedParameters[cutsceneData.data[i].commandName])
                {
                    Debug.Log(paramKey);
                    cutsceneData.data[i].parameters.Remove(paramKey);
                }
            }
        }
    }

    private void RenameCutscenes(CutsceneData cutsceneData)
    {
        for (int i = 0; i < cutsceneData.data.Count; i++)
        {
            if (RenamedCutscenes.ContainsKey(cutsceneData.data[i].commandName))
            {
                Debug.Log(cutsceneData.data[i].commandName);
                cutsceneData.data[i].commandName = RenamedCutscenes[cutsceneData.data[i].commandName];
            }
        }
    }

    private void DeleteDeletedCutsceneCommands(CutsceneData cutsceneData)
    {
        for (int i = 0; i < cutsceneData.data.Count; i++)
        {
            if (DeletedCommands.Contains(cutsceneData.data[i].commandName))
            {
                Debug.Log(cutsceneData.data[i].commandName);

                CutsceneCommandData deletedCommand = cutsceneData.data[i];

                cutsceneData.data.RemoveAt(i);
                i--;

                foreach (CutsceneCommandData cutsceneCommandData in cutsceneData.data)
                {
                    if (cutsceneCommandData.requirements.Contains(deletedCommand.id))
                    {
                        cutsceneCommandData.requirements.RemoveAll(a => a == deletedCommand.id);
                        cutsceneCommandData.requirements.AddRange(deletedCommand.requirements);
                        cutsceneCommandData.requirements = cutsceneCommandData.requirements.Distinct().ToList();
                    }
                }
            }
        }
    }
}
