/*
 * Gives the player a newspaper after an app update that has one configured. During preloading it
 * reads the version newspaper collection. Initialization waits for the newspaper, data and cheat
 * managers, then loads the last rewarded version. It asks the collection for the newest entry
 * above that version but not above the running one. If an entry exists, its newspaper is added and
 * the new last version is saved. The manager is marked ready in both branches.
 */
using System.Collections;
using System;
using System.Collections.Generic;
using FluxCore;
using FluxCore.DataGenerator;
using com.calnero.managers;
using com.calnero.managers.cheatManager;
using UnityEngine;
using Zenject;
using Match3;

public sealed class UpdateRewardManager : ZenjectBaseManager<UpdateRewardManager>
{
    [Inject]
    private NewspaperManager _newspaperManager;

    [Inject]
    private DataManager _dataManager;

    [Inject]
    private CheatManager _cheatManager;

    [Inject]
    private MockScoreManager _scoreManager;

    public Version VersionOfLastReward;

    private const string CollectionPath = "VersionNewspapers";
    public VersionNewspapersCollection VersionNewspapersCollection;

    protected override bool CanInitialize()
    {
        return base.CanInitialize() && _newspaperManager.IsReady() && _dataManager.IsReady() && _cheatManager.IsReady();
    }

    protected override IEnumerator PreloadAssets()
    {
        ReadCollection<VersionNewspapersCollection>(CollectionPath, collection =>
        {
            VersionNewspapersCollection = collection;
        });

        // The collection is assigned in the callback, so initialization relies on this wait having
        // finished before it reads the collection.
        yield return WaitForAssets();
    }

    protected override IEnumerator InitializeManager()
    {
        LoadData();

        // Example: with the last reward at 1.2.0, the app at 1.4.1 and entries for 1.3.0 and
        // 1.4.0, only 1.4.0 is returned and 1.3.0 is skipped for good.
        var version = VersionNewspapersCollection.CheckAvailableVersionReward(VersionOfLastReward, GetVersion());
        
        if (version != null)
        {
            var newspaperData = _newspaperManager.GetNewspaperData(version.NewspaperId);
            // Players at level 1 or below get no newspaper. The version below is still recorded,
            // so it is not offered again later.
            if (_scoreManager.GetLevel() > 1)
            {
                _newspaperManager.AddNewspaperToMailbox(_newspaperManager.CreateNewspaperFromData(newspaperData));
            }
            
            VersionOfLastReward = new Version(version.Version);

            SetManagerReady();

            Save();
        }
        else
        {
            SetManagerReady();
        }

        yield break;
    }

    public bool TryGetRewardNewspaper(out Newspaper newspaper)
    {
        // The first mailbox newspaper with the RelaseNews layout counts, wherever it came from.
        newspaper = _newspaperManager.MailboxNewspapers.Find(n => n.Layout == NewspaperLayout.RelaseNews);

        return newspaper != null;
    }

    protected override void SaveData(bool isImmediate)
    {
        var rewardSaveData = _dataManager.GetData<FluxUpdateRewardData>("UpdateReward");

        rewardSaveData.VersionOfLastReward = VersionOfLastReward.ToString();

        _dataManager.SetData("UpdateReward", rewardSaveData, isImmediate);
    }

    protected override void LoadData()
    {
        var rewardSaveData = _dataManager.GetData<FluxUpdateRewardData>("UpdateReward");

        // A missing or empty saved value is read as 1.0.0, so on the first run any entry above
        // 1.0.0, up to the running version, can be granted.
        if (string.IsNullOrEmpty(rewardSaveData.VersionOfLastReward))
        {
            rewardSaveData.VersionOfLastReward = "1.0.0";
        }

        VersionOfLastReward = new Version(rewardSaveData.VersionOfLastReward);
    }

    private Version GetVersion()
    {
        // When cheats are allowed and the UpdateCheat pref is 1, a stored version string replaces
        // the real app version. The real version is used when no string is stored.
        if (_cheatManager.CanCheat() && PlayerPrefs.GetInt("UpdateCheat") == 1)
        {
            return new Version(PlayerPrefs.GetString("UpdateCheatVersion", Application.version));
        }

        return new Version(Application.version);
    }
}
