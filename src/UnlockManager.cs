/*
 * Tracks which sub-ids of each UnlockType are unlocked and persists them in the Unlock
 * FluxUnlockData record. Loading maps each public field of that record, by name, to an UnlockType
 * and takes its List<int>; saving writes each list back into the field of the same name and stores
 * the record. Unlock adds an id, fires UnlockSignal and saves only when the id is new.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using com.calnero.managers;
using FluxCore;
using FluxCore.DataGenerator;
using UnityEngine;
using Zenject;

public class UnlockManager : ZenjectBaseManager<UnlockManager>
{
    [Inject] private DataManager _dataManager;
    [Inject] private SignalBus _signalBus;

    private readonly Dictionary<UnlockType, List<int>> _unlockedDict = new Dictionary<UnlockType, List<int>>();

    /// <summary>
    /// Reflected public fields of FluxUnlockData, fetched once and fetched again only while null or
    /// empty.
    /// </summary>
    private List<FieldInfo> _fluxSavedTypes;

    protected override bool CanInitialize()
    {
        // Loading needs DataManager ready first, since InitializeManager reads the record before
        // marking the manager ready.
        return base.CanInitialize() && _dataManager.IsReady();
    }

    protected override System.Collections.IEnumerator InitializeManager()
    {
        LoadData();
        SetManagerReady();

        yield break;
    }

    private List<FieldInfo> GetFluxSavedTypes(FluxUnlockData fcData)
    {
        if (_fluxSavedTypes == null || _fluxSavedTypes.Count == 0)
        {
            var flyreSavedTypesType = fcData.GetType();
            _fluxSavedTypes = flyreSavedTypesType.GetFields().ToList();
        }

        return _fluxSavedTypes;
    }

    protected override void LoadData()
    {
        var unlockData = _dataManager.GetData<FluxUnlockData>("Unlock");
        if (unlockData != null)
        {
            var fluxSavedTypes = GetFluxSavedTypes(unlockData);
            foreach (var fieldInfo in fluxSavedTypes)
            {
                // A field name that names no UnlockType resolves to None and is skipped with an
                // error.
                var unlockType = fieldInfo.Name.ToEnum(UnlockType.None);
                if (unlockType == UnlockType.None)
                {
                    LogManager.sendLogErrorEvent("UnlockType enum not found for type : " + unlockType, tags:LogPriority.P4);
                    continue;
                }
                if (!_unlockedDict.ContainsKey(unlockType))
                {
                    // The dictionary holds the record's own list object, so later Unlock additions
                    // change that list in place.
                    _unlockedDict.Add(unlockType, fieldInfo.GetValue(unlockData) as List<int>);
                }
                else
                {
                    LogManager.sendLogErrorEvent("UnlockManager unlockDict already has key : " + unlockType, tags:LogPriority.P4);
                }
            }
        }
    }

    public List<int> GetUnlocked(UnlockType type)
    {
        List<int> value;
        // A missing type yields a new empty list; a present one returns the stored list itself.
        return _unlockedDict.TryGetValue(type, out value) ? value : new List<int>();
    }

    public bool IsUnlocked(UnlockType type, int subType)
    {
        if (_unlockedDict.ContainsKey(type))
        {
            return _unlockedDict[type].Contains(subType);
        }

        return false;
    }

    public void Unlock(UnlockType type, int subType)
    {
        // Duplicate ids are ignored: no signal and no save.
        if (!_unlockedDict.ContainsKey(type))
        {
            _unlockedDict.Add(type, new List<int>{subType});
            _signalBus.Fire(new UnlockSignal(type, subType));
            Save();
        }
        else if (!_unlockedDict[type].Contains(subType))
        {
            _unlockedDict[type].Add(subType);
            _signalBus.Fire(new UnlockSignal(type, subType));
            Save();
        }
    }

    protected override void SaveData(bool isImmediate)
    {
        var unlockData = _dataManager.GetData<FluxUnlockData>("Unlock");
        if (unlockData != null)
        {
            foreach (var kvp in _unlockedDict)
            {
                var typeName = kvp.Key.ToString();
                // Matched by exact enum name; a type with no such field is logged and left
                // unsaved.
                var fieldInfo = GetFluxSavedTypes(unlockData).Find(f => f.Name == typeName);
                if (fieldInfo == null)
                {
                    LogManager.sendLogErrorEvent("Flux Scheme not defined properly for type : " + typeName, tags:LogPriority.P4);
                    continue;
                }
                fieldInfo.SetValue(unlockData, kvp.Value);
            }

            _dataManager.SetData("Unlock", unlockData);
        }
    }
}

/// <summary>
/// Carries the unlocked type and sub-id for subscribers.
/// </summary>
public class UnlockSignal
{
    public UnlockType Type;
    public int Id;

    public UnlockSignal(UnlockType type, int id)
    {
        Type = type;
        Id = id;
    }
}
