using System;
using System.Collections.Generic;
using com.calnero.RateApp;
using FluxCore.Adaptors;
using UnityEngine;
using Xunit;

/// <summary>
/// Won levels bring the rate popup nearer: at the ask point the player is asked whether they like the
/// game and then to rate it; a "no" starts a cooldown round with a higher ask point and a cooldown per
/// action.
/// </summary>
public class RateAppTests
{
    /// <summary>The rate flow as on a fresh install (its saved state forgotten), with the game's server there (as the start runs it) or kept off.</summary>
    private static RateAppManager FreshRateFlow(bool online)
    {
        if (!online)
        {
            GameFixture.KeepBackendOff(true);
        }
        // The connection is checked every 5 s.
        GameFixture.Load("MainScene", 6f);
        Assert.Equal(online, GameFixture.Resolve<ConnectionManager>().HasFluxAndNetworkConnection());
        foreach (var key in new[] { "RateApp.Points", "RateApp.CooldownIndex", "RateApp.ActivatedOnce", "RateApp.Rated", "RateApp.LastAction.LevelUp" })
        {
            PlayerPrefs.DeleteKey(key);
        }
        return GameFixture.Resolve<RateAppManager>();
    }

    private static RateAppPopup AskedPopup(PopupManager popupManager)
    {
        GameFixture.RunSeconds(1f);
        return popupManager.GetActivePopup<RateAppPopup>();
    }

    private static void ShiftServerTime(long seconds)
    {
        Timestamp.SetServerTime(Timestamp.GetServerTimeInSeconds() + seconds);
    }

    [Fact]
    public void NinthWonLevelAsksToRateAnUnansweredAskCountsAsNoAndRatingOpensTheStore()
    {
        var rateApp = FreshRateFlow(true);
        var popupManager = GameFixture.Resolve<PopupManager>();
        var logged = new List<string>();
        Application.LogCallback onLog = (message, stack, type) => logged.Add(message);
        Application.logMessageReceived += onLog;
        int level = 0;
        try
        {
            // Back from eight won levels: nothing asked yet.
            for (int i = 0; i < 8; i++)
            {
                rateApp.TraceTriggerAction("LevelUp", true);
            }
            Assert.Null(AskedPopup(popupManager));
            Assert.False(rateApp.IsActivatedOnce);

            // The ninth win, as the main scene sees it when the player comes back from the level.
            GameFixture.Resolve<Match3ResultTracker>().OnMatch3End(Match3ResultType.Win, 3, 20);
            var scores = GameFixture.Resolve<MockScoreManager>();
            level = scores.GetLevel();
            scores.IncreaseAndCommitLevel();
            GameFixture.Load("MainScene");
            var like = AskedPopup(popupManager);
            Assert.NotNull(like);
            Assert.Equal(RateAppPopupData.ContentType.Like, ((RateAppPopupData)like.Data).Type);
            Assert.True(rateApp.IsActivatedOnce);

            // Closed without an answer (the queue cleared and the popup hidden): a "no", after which the
            // rate task (which asks whatever the points) gets the popup again.
            popupManager.ClearQueue();
            popupManager.Hide<RateAppPopup>();
            Assert.Null(AskedPopup(popupManager));
            rateApp.RequestTrigger(true);
            Assert.Equal(RateAppPopupData.ContentType.Like, ((RateAppPopupData)AskedPopup(popupManager).Data).Type);

            GameFixture.Input("tap YesButton");
            var rate = AskedPopup(popupManager);
            Assert.Equal(RateAppPopupData.ContentType.Rate, ((RateAppPopupData)rate.Data).Type);
            GameFixture.Input("tap YesButton");
            GameFixture.RunSeconds(1f);
            Assert.Contains(logged, m => m.Contains("Application.OpenURL") && m.Contains("/store/"));

            // Rated: the flow is over, however many levels follow.
            Assert.False(rateApp.IsActiveAndEnabled);
            for (int i = 0; i < 50; i++)
            {
                rateApp.TraceTriggerAction("LevelUp", true);
            }
            Assert.Null(AskedPopup(popupManager));
            Assert.False(rateApp.IsTaskTriggerReady());
        }
        finally
        {
            Application.logMessageReceived -= onLog;
            if (level > 0)
            {
                GameFixture.Resolve<MockScoreManager>().SetLevelCheat(level);
            }
        }
    }

    [Fact]
    public void DecliningStartsCooldownRoundCountingEachActionOncePerThreeHours()
    {
        var rateApp = FreshRateFlow(false);
        var popupManager = GameFixture.Resolve<PopupManager>();
        try
        {
            // In the first round every win counts; ten points make the rate task ready.
            for (int i = 0; i < 10; i++)
            {
                rateApp.TraceTriggerAction("LevelUp", false);
            }
            Assert.True(rateApp.IsTaskTriggerReady());

            // Asked without a connection: no popup, and it counts as a "no", so the points start over.
            rateApp.RequestTrigger(false);
            Assert.Null(AskedPopup(popupManager));
            Assert.True(rateApp.IsActivatedOnce);
            Assert.False(rateApp.IsTaskTriggerReady());

            // The cooldown round: a win counts only 3 hours (10800 s) after the last one that counted.
            for (int counted = 1; counted <= 10; counted++)
            {
                Assert.False(rateApp.IsTaskTriggerReady());
                ShiftServerTime(10799);
                rateApp.TraceTriggerAction("LevelUp", false);
                ShiftServerTime(1);
                rateApp.TraceTriggerAction("LevelUp", false);
            }
            // Ten points make the rate task ready, still short of the round's ask point (40): not asked, so
            // not declined (offline) either, and the points stay.
            Assert.True(rateApp.IsTaskTriggerReady());
            rateApp.TraceTriggerAction("LevelUp", true);
            Assert.True(rateApp.IsTaskTriggerReady());
        }
        finally
        {
            Timestamp.SetServerTime(DateTimeOffset.UtcNow.ToUnixTimeSeconds());
            // The start's backend is back, and the game has found it at its next check.
            GameFixture.KeepBackendOff(false);
            GameFixture.Load("MainScene", 6f);
        }
    }
}
