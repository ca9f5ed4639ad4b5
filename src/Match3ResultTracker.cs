using System.Collections;
using System.Collections.Generic;
using System.Linq;
using com.calnero.managers;
using FluxCore;
using FluxCore.Adaptors;
using UnityEngine;
using Zenject;

/// <summary>
/// Records how this session's match-3 games ended, counts the tries at the current level and
/// keeps the time of the last win; from these it tells how the player is doing and whether the
/// easy mode is due.
/// </summary>
public class Match3ResultTracker : ZenjectBaseManager<Match3ResultTracker>
{
    private const string TryCountKey = "Match3ResultTracker.TryCount";
    private const string LastWinTimeKey = "Match3ResultTracker.LastWinTime";

    /// <summary>
    /// Losses in a row from which the player counts as losing in a row.
    /// </summary>
    private const int LosesInRowCount = 3;

    [Inject] private GameConfigurationManager _configurationManager;

    /// <summary>
    /// Whether Meg already commented on the last result.
    /// </summary>
    public bool megCommented;

    private readonly List<Match3Result> _sessionResults = new List<Match3Result>();
    private bool _nextIsRandomMode;

    protected override bool IsUseAssetLoader
    {
        get { return false; }
    }

    protected override bool CanInitialize()
    {
        return base.CanInitialize() && _configurationManager.IsReady();
    }

    protected override IEnumerator InitializeManager()
    {
        SetManagerReady();
        yield break;
    }

    public void OnMatch3End(Match3ResultType resultType, int remainingMoves, int moveLimit)
    {
        _sessionResults.Add(new Match3Result
        {
            sessionIndex = _sessionResults.Count,
            resultType = resultType,
            remainingMoves = remainingMoves,
            moveLimit = moveLimit,
            isRandomMode = _nextIsRandomMode
        });
        _nextIsRandomMode = false;
        megCommented = false;
    }

    /// <summary>
    /// Marks the game being started as a random-mode game.
    /// </summary>
    public void RegisterRandomMode()
    {
        _nextIsRandomMode = true;
    }

    public List<Match3Result> GetSessionResults()
    {
        return _sessionResults;
    }

    /// <summary>
    /// How the last game went. A win with no move left is a last-move win, one with at least half
    /// the moves left an easy win. With includeQuit false a quit counts as a loss.
    /// </summary>
    public Match3PerformanceType GetPerformanceConclusion(bool includeQuit)
    {
        var last = _sessionResults.LastOrDefault();
        if (last == null)
        {
            return Match3PerformanceType.None;
        }

        if (last.resultType == Match3ResultType.Win)
        {
            if (last.remainingMoves <= 0) return Match3PerformanceType.LastMoveWin;
            if (last.remainingMoves * 2 >= last.moveLimit) return Match3PerformanceType.EasyWin;
            return Match3PerformanceType.Win;
        }

        if (last.resultType == Match3ResultType.Quit && includeQuit)
        {
            return Match3PerformanceType.Quit;
        }

        int losses = 0;
        for (int i = _sessionResults.Count - 1; i >= 0 && _sessionResults[i].resultType != Match3ResultType.Win; i--)
        {
            losses++;
        }

        return losses >= LosesInRowCount ? Match3PerformanceType.LosesInRow : Match3PerformanceType.Lose;
    }

    public int GetTryCount()
    {
        return PlayerPrefs.GetInt(TryCountKey, 0);
    }

    public void IncreaseTryCount()
    {
        PlayerPrefs.SetInt(TryCountKey, GetTryCount() + 1);
        PlayerPrefs.Save();
    }

    public void ResetTryCount()
    {
        PlayerPrefs.SetInt(TryCountKey, 0);
        PlayerPrefs.Save();
    }

    public void RegisterWinTime()
    {
        SetLastWinTime((int)Timestamp.GetServerTimeInSeconds());
    }

    public void SetLastWinTime(int time)
    {
        PlayerPrefs.SetInt(LastWinTimeKey, time);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// The easy mode is due for a player with at least EasyMode.minTryCount tries at the level
    /// and no win within EasyMode.lastWinMargin seconds.
    /// </summary>
    public bool IsEasyModeAvailable()
    {
        var minTryCount = _configurationManager.GetIntConfiguration("EasyMode.minTryCount", 20);
        var lastWinMargin = _configurationManager.GetIntConfiguration("EasyMode.lastWinMargin", 72 * 60 * 60);
        var now = (int)Timestamp.GetServerTimeInSeconds();

        return GetTryCount() >= minTryCount && now - PlayerPrefs.GetInt(LastWinTimeKey, now) > lastWinMargin;
    }
}
