/*
 * Keeps a count per badge name, loaded from and saved to the "Badge" entry of DataManager. A
 * BadgeSignal fires only when a badge appears or disappears. Each change is saved at once with
 * isImmediate false.
 */
using System.Collections;
using System.Collections.Generic;
using com.calnero.managers;
using FluxCore;
using FluxCore.DataGenerator;
using UnityEngine.Assertions;
using Zenject;

public sealed class BadgeManager : ZenjectBaseManager<BadgeManager>
{
    [Inject] private DataManager _dataManager;
    [Inject] private SignalBus _signalBus;

    Dictionary<string, int> Badges = new Dictionary<string, int>();

    protected override bool IsUseAssetLoader => false;

    /// <summary>
    /// Waits for DataManager because LoadData reads from it during initialization.
    /// </summary>
    protected override bool CanInitialize()
    {
        return base.CanInitialize() && _dataManager.IsReady();
    }

    protected override IEnumerator InitializeManager()
    {
        LoadData();
        SetManagerReady();
        yield break;
    }

    /// <summary>
    /// Repeat additions are counted: adding "x" twice gives 2 but fires only one true signal.
    /// </summary>
    public void AddBadge(string badgeName)
    {
        if (HasBadge(badgeName))
        {
            Badges[badgeName]++;
        }
        else
        {
            Badges[badgeName] = 1;
            _signalBus.Fire(new BadgeSignal(badgeName, true));
        }
        
        SaveData(false);
    }

    /// <summary>
    /// The name must be present, or the indexer throws KeyNotFoundException. The false signal fires
    /// only when the count reaches 0.
    /// </summary>
    public void RemoveBadge(string badgeName)
    {
        Badges[badgeName]--;
        if(Badges[badgeName] == 0)
        {
            Badges.Remove(badgeName);
            _signalBus.Fire(new BadgeSignal(badgeName, false));
        }
        
        SaveData(false);
    }

    /// <summary>
    /// Removes the badge whatever its count. For an absent name nothing happens, and nothing is
    /// saved.
    /// </summary>
    public void ClearBadge(string badgeName)
    {
        if (HasBadge(badgeName))
        {
            Badges.Remove(badgeName);
            _signalBus.Fire(new BadgeSignal(badgeName, false));
            SaveData(false);
        }
    }

    public bool HasBadge(string badgeName)
    {
        return Badges.ContainsKey(badgeName);
    }
    
    /// <summary>
    /// Does nothing until the manager reports ready. After that it rebuilds the stored dictionary
    /// from the current counts.
    /// </summary>
    protected override void SaveData(bool isImmediate)
    {
        if (!IsReady())
        {
            return;
        }
        
        FluxBadgeData dataExchange = _dataManager.GetData<FluxBadgeData>("Badge");
        dataExchange.Badges.Clear();
        foreach (var badge in Badges)
        {
            dataExchange.Badges.Add(badge.Key, badge.Value);
        }
        
        _dataManager.SetData("Badge", dataExchange, isImmediate);
    }

    protected override void LoadData()
    {
        FluxBadgeData dataExchange = _dataManager.GetData<FluxBadgeData>("Badge");
        Badges.Clear();
        foreach (var badge in dataExchange.Badges)
        {
            Badges.Add(badge.Key, badge.Value);
        }
    }
}

public class BadgeSignal
{
    public string Name;
    public bool State;

    public BadgeSignal(string name, bool state)
    {
        Name = name;
        State = state;
    }
}
