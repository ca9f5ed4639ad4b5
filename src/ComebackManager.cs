/*
 * Grants a one-off unlimited-life reward to players who return after a long absence. Once the
 * exchange, configuration and cheat managers are ready, it reads the absence interval and the
 * reward length; a cheat-enabled build can replace both with values kept in PlayerPrefs. The
 * last-seen server time is stored in PlayerPrefs as a DateTime binary string. It is rewritten on
 * pause, on Dispose, when a reward is given and whenever IsRewardReady finds the player not due.
 * On resume in MainScene, a due reward queues ComebackPopup, whose claim calls GiveReward.
 */
using System;
using System.Collections;
using com.calnero.managers;
using FluxCore;
using FluxCore.Adaptors;
using com.calnero.managers.cheatManager;
using com.calnero.managers.exchangeManager;
using UnityEngine;
using UnityEngine.SceneManagement;
using Zenject;

public class ComebackManager : ZenjectBaseManager<ComebackManager>
{
    [Inject]
    private CheatManager _cheatManager;

    [Inject]
    private GameConfigurationManager _configurationManager;

    [Inject]
    private ExchangeManager _exchangeManager;

    [Inject]
    private LogManager _logManager;

    [Inject]
    private PopupManager _popupManager;

    private const string PlayerPrefName = "LastComebackTime";
    private const string ComebackCheat = "ComebackCheat";
    private const string ComebackCheatInterval = "ComebackCheatInterval";
    private const string ComebackCheatDuration = "ComebackCheatDuration";

    private int _interval;
    private int _lifeDuration;

    protected override bool IsUseAssetLoader
    {
        get { return false; }
    }

    /// <summary>
    /// Initialization waits for all three injected managers, because InitializeManager reads
    /// configuration and cheat state and GiveReward uses the exchange manager.
    /// </summary>
    protected override bool CanInitialize()
    {
        return base.CanInitialize() && _exchangeManager.IsReady() && _configurationManager.IsReady() &&
               _cheatManager.IsReady();
    }

    protected override IEnumerator InitializeManager()
    {
        // The defaults are 7 * 24 * 3600 = 604800 seconds (seven days) of absence and a 30-minute
        // reward, which GiveReward converts to seconds.
        _interval = _configurationManager.GetIntConfiguration("Comeback.Interval", 7 * 24 * 3600);
        _lifeDuration = _configurationManager.GetIntConfiguration("Comeback.LifeDuration", 30);

        if (_cheatManager.CanCheat() && PlayerPrefs.GetInt(ComebackCheat) == 1)
        {
            // Cheat values replace both settings together. A missing cheat key reads as 0, and an
            // interval of 0 makes every check with a stored time due.
            _interval = PlayerPrefs.GetInt(ComebackCheatInterval);
            _lifeDuration = PlayerPrefs.GetInt(ComebackCheatDuration);
        }

        SetManagerReady();
        yield break;
    }

    protected override void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
            SetLastLoginTime(Timestamp.GetServerDateTime());
        }
        else
        {
            var currentSceneName = SceneManager.GetActiveScene().name;
            if (currentSceneName == "MainScene" && IsRewardReady() && !_popupManager.IsInQueue<ComebackPopup>())
            {
                _popupManager.Queue<ComebackPopup>();
            }
        }

        base.OnApplicationPause(pauseStatus);
    }

    public override void Dispose()
    {
        SetLastLoginTime(Timestamp.GetServerDateTime());
        base.Dispose();
    }

    public bool IsRewardReady()
    {
        var current = Timestamp.GetServerDateTime();

        if (PlayerPrefs.HasKey(PlayerPrefName))
        {
            var last = GetLastLoginTime();
            if ((current - last).TotalSeconds >= _interval)
            {
                return true;
            }
        }

        // When no time is stored yet, or the interval has not passed, the current time is written
        // back, so the absence window restarts from this check.
        SetLastLoginTime(current);
        return false;
    }

    public void GiveReward()
    {
        SetLastLoginTime(Timestamp.GetServerDateTime());

        _logManager.logAction(400000, 0);

        // The reward duration is passed in seconds, so the default 30 minutes becomes 1800.
        var exchange = new ExchangeData(ExchangeType.UnlimitedLife, 1, _lifeDuration * 60);
        _exchangeManager.CommitExchange(exchange, 400000, 0);
        _exchangeManager.SubmitExchange(exchange, 400000, 0);
    }

    private DateTime GetLastLoginTime()
    {
        long temp = long.Parse(PlayerPrefs.GetString(PlayerPrefName));
        return DateTime.FromBinary(temp);
    }

    private void SetLastLoginTime(DateTime current)
    {
        PlayerPrefs.SetString(PlayerPrefName, current.ToBinary().ToString());
    }
}
