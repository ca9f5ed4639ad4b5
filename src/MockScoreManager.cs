using System;
using System.Collections;
using com.calnero.managers;
using FluxCore;
using FluxCore.DataGenerator;
using UnityEngine;
using Zenject;

/// <summary>
/// Holds the player's level on the device (PlayerPrefs) and submits it to the saved common data,
/// standing in for a score server.
/// </summary>
public class MockScoreManager : ZenjectBaseManager<MockScoreManager>
{
    private const string LevelKey = "MockScore.Level";
    private const string CommonDataKey = "Common";

    [Inject] private DataManager _dataManager;

    private int _level = 1;

    protected override bool IsUseAssetLoader
    {
        get { return false; }
    }

    protected override bool CanInitialize()
    {
        return base.CanInitialize() && _dataManager.IsReady();
    }

    /// <summary>
    /// The higher of the device level and the saved level wins, so data restored from the cloud
    /// is not lowered by a fresh install.
    /// </summary>
    protected override IEnumerator InitializeManager()
    {
        _level = Math.Max(1, PlayerPrefs.GetInt(LevelKey, 1));
        var common = _dataManager.GetData<FluxCommonData>(CommonDataKey);
        if (common != null && common.Level > _level)
        {
            _level = common.Level;
            Commit();
        }

        SetManagerReady();
        yield break;
    }

    public int GetLevel()
    {
        return _level;
    }

    public void IncreaseAndCommitLevel()
    {
        _level++;
        Commit();
    }

    public void SetLevelCheat(int level)
    {
        _level = Math.Max(1, level);
        Commit();
    }

    /// <summary>
    /// Writes the level into the common data, which the data manager saves and syncs.
    /// </summary>
    public void Submit()
    {
        var common = _dataManager.GetData<FluxCommonData>(CommonDataKey);
        if (common == null || common.Level == _level)
        {
            return;
        }

        common.Level = _level;
        _dataManager.SetData(CommonDataKey, common);
    }

    public void ClearPlayerPrefData()
    {
        PlayerPrefs.DeleteKey(LevelKey);
        PlayerPrefs.Save();
        _level = 1;
    }

    private void Commit()
    {
        PlayerPrefs.SetInt(LevelKey, _level);
        PlayerPrefs.Save();
    }
}
