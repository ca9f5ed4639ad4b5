using System;
using System.Collections.Generic;
using System.Linq;
using com.calnero.managers.exchangeManager;
using com.calnero.managers.inventoryManager;
using FluxCore.Adaptors;
using FluxCore.DataGenerator;
using Xunit;
using Zenject;

/// <summary>
/// The player's progress: the level and its submission, the results of the match-3 games, and the
/// events and messages (weekly events, newspapers, community news, reward packs, seasonal event) run
/// from the shipped collections.
/// </summary>
public class ProgressTests
{
    [Fact]
    public void WonLevelIsCommittedAndSubmittedToTheSavedData()
    {
        GameFixture.Load("MainScene");
        var scores = GameFixture.Resolve<MockScoreManager>();
        var data = GameFixture.Resolve<DataManager>();
        int level = scores.GetLevel();
        try
        {
            // The won level moves the player on (as the match-3 end does), the main scene submits it.
            scores.IncreaseAndCommitLevel();
            Assert.Equal(level + 1, scores.GetLevel());
            scores.Submit();
            Assert.Equal(level + 1, data.GetData<FluxCommonData>("Common").Level);

            scores.SetLevelCheat(0);
            Assert.Equal(1, scores.GetLevel());
        }
        finally
        {
            scores.SetLevelCheat(level);
            scores.Submit();
        }
        Assert.Equal(level, data.GetData<FluxCommonData>("Common").Level);
    }

    [Fact]
    public void ResultsGiveThePerformanceConclusionAndTheEasyMode()
    {
        GameFixture.Load("MainScene");
        var tracker = GameFixture.Resolve<Match3ResultTracker>();
        int count = tracker.GetSessionResults().Count;

        // Wins: none of 20 moves left is a last-move win, half left an easy win, less a plain win.
        tracker.OnMatch3End(Match3ResultType.Win, 0, 20);
        Assert.Equal(Match3PerformanceType.LastMoveWin, tracker.GetPerformanceConclusion(true));
        tracker.OnMatch3End(Match3ResultType.Win, 10, 20);
        Assert.Equal(Match3PerformanceType.EasyWin, tracker.GetPerformanceConclusion(true));
        tracker.OnMatch3End(Match3ResultType.Win, 9, 20);
        Assert.Equal(Match3PerformanceType.Win, tracker.GetPerformanceConclusion(true));

        // A quit is a loss unless quits are asked for; three losses after the last win are losses in a row.
        tracker.RegisterRandomMode();
        tracker.OnMatch3End(Match3ResultType.Quit, 5, 20);
        Assert.Equal(Match3PerformanceType.Quit, tracker.GetPerformanceConclusion(true));
        Assert.Equal(Match3PerformanceType.Lose, tracker.GetPerformanceConclusion(false));
        tracker.OnMatch3End(Match3ResultType.Lose, 0, 20);
        Assert.Equal(Match3PerformanceType.Lose, tracker.GetPerformanceConclusion(true));
        tracker.OnMatch3End(Match3ResultType.Lose, 0, 20);
        Assert.Equal(Match3PerformanceType.LosesInRow, tracker.GetPerformanceConclusion(true));

        var results = tracker.GetSessionResults().Skip(count).ToList();
        Assert.Equal(Enumerable.Range(count, 6), results.Select(r => r.sessionIndex));
        Assert.Equal(new[] { false, false, false, true, false, false }, results.Select(r => r.isRandomMode));

        // The easy mode: at least 20 tries at the level and no win for more than 72 hours.
        const int margin = 72 * 60 * 60;
        int now = (int)Timestamp.GetServerTimeInSeconds();
        tracker.ResetTryCount();
        for (int i = 0; i < 19; i++)
        {
            tracker.IncreaseTryCount();
        }
        tracker.SetLastWinTime(now - margin - 10);
        Assert.False(tracker.IsEasyModeAvailable());
        tracker.IncreaseTryCount();
        Assert.True(tracker.IsEasyModeAvailable());
        tracker.SetLastWinTime(now - margin + 10);
        Assert.False(tracker.IsEasyModeAvailable());
        tracker.SetLastWinTime(now - margin - 10);
        tracker.RegisterWinTime();
        Assert.False(tracker.IsEasyModeAvailable());
        tracker.ResetTryCount();
    }

    [Fact]
    public void TimersCountDownLivesGiftAndSpinAndOutliveARestart()
    {
        GameFixture.Load("MainScene");
        var scores = GameFixture.Resolve<MockScoreManager>();
        var lives = GameFixture.Resolve<LifeManager>();
        var gift = GameFixture.Resolve<DailyGiftManager>();
        var spin = GameFixture.Resolve<SpinManager>();
        var time = GameFixture.Resolve<TimeManager>();
        var signalBus = GameFixture.Resolve<SignalBus>();
        int giftReady = 0;
        Action<DailyGiftReadySignal> onGiftReady = s => giftReady++;
        signalBus.Subscribe(onGiftReady);
        int level = scores.GetLevel();
        var restarted = new UnityEngine.GameObject("RestartedTimeManager");
        try
        {
            scores.SetLevelCheat(2);
            lives.GainLife(lives.GetMaxGainAmount(), 0);
            Assert.Equal(3, lives.SpendLife(2, 0));
            gift.OnClaim();
            spin.OnSpin();
            Assert.False(gift.IsDailyGiftReady());
            Assert.False(spin.IsSpinReady());
            Assert.InRange(gift.GetRemainingTime(), gift.GetTimeInterval() - 5, gift.GetTimeInterval());
            Assert.InRange(spin.GetRemainingTime(), spin.GetTimeInterval() - 5, spin.GetTimeInterval());
            Assert.InRange(lives.GetNextUpdateRemainingTime(), LifeManager.LifeAddPeriod - 5, LifeManager.LifeAddPeriod);
            // The HUD counts down to the next life.
            var hudTime = UnityEngine.GameObject.Find("Hud/Time").GetComponent<TMPro.TextMeshProUGUI>();
            GameFixture.RunSeconds(0.6f);
            Assert.Matches(@"^(20:00|19:5\d)$", hudTime.text);

            // The saved timers are read again by a new TimeManager, as after a restart.
            UnityEngine.PlayerPrefs.Reload();
            var reread = restarted.AddComponent<TimeManager>().getActiveEntryLog(gift.gameObject, "DailyGift");
            UnityEngine.Object.DestroyImmediate(restarted);
            Assert.InRange(reread.GetSecondsToFinish(), gift.GetTimeInterval() - 5, gift.GetTimeInterval());

            // One refill period later: one life more, the next one counting again.
            Timestamp.SetServerTime(Timestamp.GetServerTimeInSeconds() + LifeManager.LifeAddPeriod);
            GameFixture.RunSeconds(0.2f);
            Assert.Equal(4, lives.GetLife());
            Assert.InRange(lives.GetNextUpdateRemainingTime(), LifeManager.LifeAddPeriod - 5, LifeManager.LifeAddPeriod);
            Assert.Equal(0, giftReady);

            // Once the gift and the wheel are due, they are ready again and the lives are full.
            Timestamp.SetServerTime(Timestamp.GetServerTimeInSeconds() + Math.Max(gift.GetTimeInterval(), spin.GetTimeInterval()));
            GameFixture.RunSeconds(0.2f);
            Assert.Equal(1, giftReady);
            Assert.True(gift.IsDailyGiftReady());
            Assert.True(spin.IsSpinReady());
            Assert.Equal(0, spin.GetRemainingTime());
            Assert.Equal(LifeManager.MaxLife, lives.GetLife());
            Assert.Equal(0, lives.GetNextUpdateRemainingTime());
            Assert.Equal("Full", hudTime.text);
        }
        finally
        {
            signalBus.TryUnsubscribe(onGiftReady);
            UnityEngine.Object.DestroyImmediate(restarted);
            Timestamp.SetServerTime(DateTimeOffset.UtcNow.ToUnixTimeSeconds());
            scores.SetLevelCheat(level);
            GameFixture.RunSeconds(0.2f);
        }
    }

    [Fact]
    public void EventsAndMessagesRunFromTheShippedCollections()
    {
        GameFixture.Load("MainScene");
        var scores = GameFixture.Resolve<MockScoreManager>();
        var weekly = GameFixture.Resolve<WeeklyEventManager>();
        var inventory = GameFixture.Resolve<InventoryManager>();
        var signalBus = GameFixture.Resolve<SignalBus>();
        var started = new List<WeeklyEventType>();
        var completed = new List<WeeklyEventType>();
        Action<WeeklyEventStartedSignal> onStarted = s => started.Add(s.weeklyEventType);
        Action<WeeklyEventCompletedSignal> onCompleted = s => completed.Add(s.weeklyEventType);
        signalBus.Subscribe(onStarted);
        signalBus.Subscribe(onCompleted);
        int level = scores.GetLevel();
        try
        {
            // Weekly events: the delivery event runs Monday 00:00 to Thursday 12:00 UTC, from level 3.
            var monday = new DateTime(2026, 12, 7, 0, 0, 0, DateTimeKind.Utc);
            Timestamp.SetServerTime(new DateTimeOffset(monday.AddDays(1).AddHours(10)).ToUnixTimeSeconds());
            scores.SetLevelCheat(2);
            GameFixture.RunSeconds(1.1f);
            Assert.False(weekly.IsEventActive(WeeklyEventType.DeliveryEvent));

            inventory.Process(new ExchangeData(ExchangeType.SoftCurrency, (int)ScoreType.Delivery, 7));
            scores.SetLevelCheat(3);
            GameFixture.RunSeconds(1.1f);
            Assert.True(weekly.IsEventActive(WeeklyEventType.DeliveryEvent));
            Assert.False(weekly.IsEventActive(WeeklyEventType.OrangeEvent));
            Assert.Equal(new[] { WeeklyEventType.DeliveryEvent }, started);
            Assert.InRange(weekly.GetRemainingTime(WeeklyEventType.DeliveryEvent), 2 * 86400 + 2 * 3600 - 5, 2 * 86400 + 2 * 3600);
            Assert.Equal(monday.AddDays(3).AddHours(12), weekly.CalculateStartDateTime(weekly.GetEventInfo(WeeklyEventType.OrangeEvent)));
            // A new run starts from no score.
            Assert.Equal(0, inventory.GetValue(ExchangeType.SoftCurrency, (int)ScoreType.Delivery));
            weekly.CompleteEvent(WeeklyEventType.DeliveryEvent);
            Assert.False(weekly.IsEventActive(WeeklyEventType.DeliveryEvent));
            Assert.Equal(new[] { WeeklyEventType.DeliveryEvent }, completed);
            Assert.Equal(0, weekly.GetRemainingTime(WeeklyEventType.DeliveryEvent));
        }
        finally
        {
            signalBus.TryUnsubscribe(onStarted);
            signalBus.TryUnsubscribe(onCompleted);
            Timestamp.SetServerTime(DateTimeOffset.UtcNow.ToUnixTimeSeconds());
            scores.SetLevelCheat(level);
            GameFixture.RunSeconds(1.1f);
        }

        // Newspapers: the content of an id, added to the mailbox and taken out again.
        var newspapers = GameFixture.Resolve<NewspaperManager>();
        var content = newspapers.GetNewspaperData(2);
        Assert.Equal("newspaper.2.title", content.Title);
        Assert.Equal(2, content.Rewards.Count);
        var arrived = new List<Newspaper>();
        Action<Newspaper> onArrived = arrived.Add;
        newspapers.NewspaperArrived += onArrived;
        var newspaper = newspapers.CreateNewspaperFromData(content);
        newspapers.AddNewspaperToMailbox(newspaper);
        newspapers.NewspaperArrived -= onArrived;
        Assert.Equal(new[] { newspaper }, arrived);
        Assert.Contains(newspaper, newspapers.MailboxNewspapers);
        newspapers.RemoveNewspaper(newspaper);
        Assert.DoesNotContain(newspaper, newspapers.MailboxNewspapers);

        // Community news: shown in its dates with the newspaper it names, until seen or deleted.
        var community = GameFixture.Resolve<CommunityNewsManager>();
        var news = community.GetActiveCommunityNews();
        Assert.Equal(new[] { 1, 2 }, news.Select(n => n.Id));
        Assert.Equal("newspaper.3.title", news[0].NewspaperData.Title);
        community.SetNewsSeen(1);
        Assert.DoesNotContain(community.GetUnseenCommunityNews(), n => n.Id == 1);
        community.DeleteNews(2);
        Assert.Equal(new[] { 1 }, community.GetActiveCommunityNews().Select(n => n.Id));
        Assert.Empty(community.GetUnseenCommunityNews());

        // Reward packs: by id, or one picked out of the known names.
        var packs = GameFixture.Resolve<RewardPackManager>();
        Assert.Single(packs.Get("EventBronze").Rewards);
        Assert.Null(packs.Get("NoSuchPack"));
        Assert.Equal("EventBronze", packs.Pick(new[] { " EventBronze ", "NoSuchPack", "" }).Id);
        Assert.Null(packs.Pick(new[] { "NoSuchPack" }));

        // The seasonal event: the shipped settings name no dates, so it runs only when the cheat turns it on.
        var seasonal = GameFixture.Resolve<SeasonalEventManager>();
        Assert.False(seasonal.IsEventActive());
        seasonal.SetEventCheatActive(true);
        Assert.True(seasonal.IsEventActive());
        seasonal.SetEventCheatActive(false);
        Assert.False(seasonal.IsEventActive());
    }
}
