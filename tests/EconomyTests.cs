using System;
using com.calnero.managers.exchangeManager;
using com.calnero.managers.inventoryManager;
using FluxCore.Adaptors;
using FluxCore.DataGenerator;
using BoosterType = Match3.BoosterType;
using Xunit;

/// <summary>
/// Coins, stars, lives and boosters as the game counts them: MainScene booted, then the project's
/// managers called as their callers in src call them.
/// </summary>
public class EconomyTests : IDisposable
{
    private readonly InventoryManager _inventory;
    private readonly ExchangeManager _exchange;
    private readonly LifeManager _lives;

    public EconomyTests()
    {
        GameFixture.Load("MainScene");
        _inventory = GameFixture.Resolve<InventoryManager>();
        _exchange = GameFixture.Resolve<ExchangeManager>();
        _lives = GameFixture.Resolve<LifeManager>();
        Assert.True(_inventory.IsReady() && _exchange.IsReady() && _lives.IsReady());
        var popups = GameFixture.Resolve<PopupManager>();
        for (int i = 0; i < 5 && popups.CurrentPopup != null; i++)
        {
            popups.Hide(popups.CurrentPopup);
            GameFixture.RunSeconds(0.5f);
        }
    }

    /// <summary>The tests that follow in this process start with full lives.</summary>
    public void Dispose()
    {
        _lives.GainLife(_lives.GetMaxGainAmount(), 0);
    }

    private int Coins => _inventory.GetValue(ExchangeType.SCORE, ScoreType.COIN);

    private int Boosters(BoosterType type) => _inventory.GetValue(ExchangeType.BOOSTER, type);

    /// <summary>Sets a score as CheatScores does: one exchange of the difference.</summary>
    private void SetScore(ScoreType type, int value)
    {
        _inventory.Process(new ExchangeData(ExchangeType.SCORE, (int)type, value - _inventory.GetValue(ExchangeType.SCORE, type)), 200004);
    }

    /// <summary>Moves the server clock on, as a reconnect to a server ahead of the device would.</summary>
    private static void ServerClockAhead(int seconds)
    {
        Timestamp.SetServerTime(DateTimeOffset.UtcNow.ToUnixTimeSeconds() + seconds);
        GameFixture.RunSeconds(0.1f);
    }

    /// <summary>The player with no lives taps the HUD's life button, then the popup's refill button.</summary>
    private void TapRefill()
    {
        GameFixture.Input("tap LifeButton");
        GameFixture.RunSeconds(1f);
        Assert.True(GameFixture.Resolve<PopupManager>().IsOpen<LivesPopup>());
        GameFixture.Input("tap RefillButton");
        GameFixture.RunSeconds(1f);
    }

    [Fact]
    public void BuyingLivesWithCoinsThroughTheLivesPopup()
    {
        var popups = GameFixture.Resolve<PopupManager>();
        SetScore(ScoreType.COIN, 2000);
        _lives.SpendLife(_lives.GetLife(), 100020, 1);
        TapRefill();
        Assert.Equal(1100, Coins);
        Assert.Equal(LifeManager.MaxLife, _lives.GetLife());
        Assert.False(popups.IsOpen<LivesPopup>());

        // Short of the price: nothing is charged, the bank opens instead.
        SetScore(ScoreType.COIN, 899);
        _lives.SpendLife(_lives.GetLife(), 100020, 1);
        TapRefill();
        Assert.Equal(899, Coins);
        Assert.Equal(0, _lives.GetLife());
        Assert.True(popups.IsOpen<BankPopup>());
        popups.Hide<BankPopup>();
        popups.Hide<LivesPopup>();
        GameFixture.RunSeconds(1f);
    }

    [Fact]
    public void ARefillIsChargedOnceWhateverHappenedWhileThePopupWasOpen()
    {
        SetScore(ScoreType.COIN, 2000);
        _lives.SpendLife(_lives.GetLife(), 100020, 1);
        GameFixture.Input("tap LifeButton");
        GameFixture.RunSeconds(1f);
        // A timed booster given meanwhile (a reward) tells the popup that lives changed.
        Assert.True(_exchange.SubmitExchange(new ExchangeData(ExchangeType.UnlimitedType, (int)UnlimitedType.BombAndFirework, 60)));
        GameFixture.RunSeconds(0.1f);
        GameFixture.Input("tap RefillButton");
        GameFixture.RunSeconds(1f);
        GameFixture.Resolve<UnlimitedTypeManager>().End(UnlimitedType.BombAndFirework);
        Assert.Equal(1100, Coins);
        Assert.Equal(LifeManager.MaxLife, _lives.GetLife());
    }

    /// <summary>With a life spent, the lives popup counts down to the next life, second by second.</summary>
    [Fact]
    public void TheLivesPopupCountsDownToTheNextLife()
    {
        _lives.GainLife(_lives.GetMaxGainAmount(), 0);
        _lives.SpendLife(1, 100020, 1);
        GameFixture.Input("tap LifeButton");
        GameFixture.RunSeconds(1f);
        var time = GameFixture.Resolve<PopupManager>().GetActivePopup<LivesPopup>().GetComponentInChildren<com.calnero.localization.ui.TimeDifferenceUI>();
        Func<double> shown = () => TimeSpan.ParseExact(time.GetComponent<TMPro.TMP_Text>().text, @"mm\:ss", null).TotalSeconds;
        double first = shown();
        Assert.InRange(first, 1, LifeManager.LifeAddPeriod);
        try
        {
            ServerClockAhead(60);
            GameFixture.RunSeconds(1f);
            Assert.InRange(shown(), first - 63, first - 60);
        }
        finally
        {
            ServerClockAhead(0);
            GameFixture.Resolve<PopupManager>().Hide<LivesPopup>();
            GameFixture.RunSeconds(1f);
        }
    }

    [Fact]
    public void AnExchangeRefusedWhenShortChangesNoBalance()
    {
        SetScore(ScoreType.COIN, 1900);
        int hammers = Boosters(BoosterType.Hammer);
        var price = new ExchangeData(ExchangeType.Coin, (int)ScoreType.COIN, -1900);
        var item = new ExchangeData(ExchangeType.Booster, (int)BoosterType.Hammer, 3);

        Assert.True(_exchange.CheckExchangeValidity(price).isValid);
        Assert.True(_exchange.SubmitExchange(price, 200230));
        Assert.True(_exchange.SubmitExchange(item, 200230));
        Assert.Equal(0, Coins);
        Assert.Equal(hammers + 3, Boosters(BoosterType.Hammer));

        // Short by one coin: refused by the check and by the exchange itself, nothing moves.
        SetScore(ScoreType.COIN, 899);
        var refill = new ExchangeData(ExchangeType.Gold, 1, -900);
        Assert.False(_exchange.CheckExchangeValidity(refill).isValid);
        Assert.False(_exchange.SubmitExchange(refill));
        Assert.False(_inventory.Process(refill));
        Assert.Equal(899, Coins);
        var spendBooster = new ExchangeData(ExchangeType.Booster, (int)BoosterType.Hammer, -(hammers + 4));
        Assert.False(_exchange.SubmitExchange(spendBooster));
        Assert.Equal(hammers + 3, Boosters(BoosterType.Hammer));
    }

    [Fact]
    public void LosingALifeTakesOne_AndTheTimerRefillsIt()
    {
        _lives.GainLife(_lives.GetMaxGainAmount(), 0);
        Assert.Equal(LifeManager.MaxLife, _lives.GetLife());

        // As LimitManager does on a level's first move; a failed or left level does not give it back.
        Assert.Equal(LifeManager.MaxLife - 1, _lives.SpendLife(1, 100020, 1));
        int wait = _lives.GetNextUpdateRemainingTime();
        Assert.InRange(wait, 1, LifeManager.LifeAddPeriod);
        try
        {
            ServerClockAhead(wait / 2);
            Assert.Equal(LifeManager.MaxLife - 1, _lives.GetLife());
            ServerClockAhead(LifeManager.LifeAddPeriod + 1);
            Assert.Equal(LifeManager.MaxLife, _lives.GetLife());
        }
        finally
        {
            ServerClockAhead(0);
        }

        // No lives left: spending is refused and the count stays at zero.
        _lives.SpendLife(LifeManager.MaxLife, 100020, 1);
        Assert.Equal(-1, _lives.SpendLife(1, 100020, 1));
        Assert.False(_lives.HasLife());
        Assert.Equal(0, _lives.GetLife());
    }

    [Fact]
    public void UnlimitedLivesSpendNothing_AndEndFull()
    {
        _lives.GainLife(_lives.GetMaxGainAmount(), 0);
        _lives.SpendLife(3, 100020, 1);
        var unlimited = GameFixture.Resolve<UnlimitedTypeManager>();
        try
        {
            Assert.True(_exchange.SubmitExchange(new ExchangeData(ExchangeType.UnlimitedType, (int)UnlimitedType.Life, 600), 200001));
            Assert.True(unlimited.IsActive(UnlimitedType.Lives));
            Assert.InRange(_inventory.GetValue(ExchangeType.UnlimitedType, (int)UnlimitedType.Life), 590, 600);

            Assert.Equal(2, _lives.SpendLife(1, 100020, 1));
            Assert.Equal(2, _lives.SpendLife(2, 100020, 1));
            Assert.True(_lives.HasLife());

            ServerClockAhead(601);
            Assert.False(unlimited.IsActive(UnlimitedType.Lives));
            Assert.Equal(LifeManager.MaxLife, _lives.GetLife());
        }
        finally
        {
            ServerClockAhead(0);
        }
    }

    [Fact]
    public void LivesAndBoostersStopAtTheirCaps_AndNeverGoBelowZero()
    {
        _lives.GainLife(_lives.GetMaxGainAmount(), 0);
        _lives.SpendLife(1, 100020, 1);
        Assert.True(_inventory.Process(new ExchangeData(ExchangeType.SCORE, (int)ScoreType.LIFE, 3)));
        Assert.Equal(LifeManager.MaxLife, _lives.GetLife());
        Assert.Equal(LifeManager.MaxLife, _lives.GainLife(2, 0));

        foreach (BoosterType type in new[] { BoosterType.BombAndFirework, BoosterType.DoublePlanes, BoosterType.Rainbow })
        {
            int held = Boosters(type);
            _inventory.Process(new ExchangeData(ExchangeType.BOOSTER, (int)type, 98 - held));
            Assert.True(_exchange.SubmitExchange(new ExchangeData(ExchangeType.Booster, (int)type, 5)));
            Assert.Equal(99, Boosters(type));
            // Back to what the player held, so that a later test's booster reward is not lost at the cap.
            _inventory.Process(new ExchangeData(ExchangeType.BOOSTER, (int)type, held - 99));
        }

        SetScore(ScoreType.STAR, 2);
        Assert.False(_inventory.Process(new ExchangeData(ExchangeType.SET, (int)BasicCurrency.STAR, -3)));
        Assert.Equal(2, _inventory.GetValue(ExchangeType.SCORE, ScoreType.STAR));
    }

    [Fact]
    public void ACommittedRewardIsAppliedOnceWhenSubmitted()
    {
        int coins = Coins;
        var reward = new ExchangeData(ExchangeType.SoftCurrency, (int)ScoreType.COIN, 500);

        // As AfterCutsceneRewardGiver: committed when earned, given when the player sees it.
        _exchange.CommitExchanges(new System.Collections.Generic.List<ExchangeData> { reward }, 200223);
        Assert.Equal(coins, Coins);
        Assert.True(_exchange.SubmitExchange(reward, 200223));
        Assert.Equal(coins + 500, Coins);
        Assert.False(_exchange.SubmitExchange(reward, 200223));
        Assert.Equal(coins + 500, Coins);

        // A spend that is no longer covered when submitted is not applied.
        SetScore(ScoreType.COIN, 100);
        var spend = new ExchangeData(ExchangeType.Coin, (int)ScoreType.COIN, -100);
        Assert.True(_exchange.CommitExchange(spend));
        SetScore(ScoreType.COIN, 50);
        Assert.False(_exchange.SubmitExchange(spend));
        Assert.Equal(50, Coins);
    }

    [Fact]
    public void SavedDataSurvivesARestart()
    {
        // A DataManager as at one start writes a section as InventoryManager saves it; another, as at
        // the next start, reads the same player's data folder.
        var before = GameFixture.Project.Instantiate<DataManager>();
        before.Initialize();
        var inventory = before.GetData<FluxInventoryData>(InventoryManager.DataKey);
        inventory.Score[((int)ScoreType.COIN).ToString()] = 4321;
        inventory.Booster[((int)BoosterType.Rainbow).ToString()] = 7;
        before.SetData(InventoryManager.DataKey, inventory);
        before.Dispose();

        var after = GameFixture.Project.Instantiate<DataManager>();
        try
        {
            after.Initialize();
            var saved = after.GetData<FluxInventoryData>(InventoryManager.DataKey);
            Assert.NotSame(inventory, saved);
            Assert.Equal(4321, saved.Score[((int)ScoreType.COIN).ToString()]);
            Assert.Equal(7, saved.Booster[((int)BoosterType.Rainbow).ToString()]);
        }
        finally
        {
            after.Dispose();
        }
    }
}
