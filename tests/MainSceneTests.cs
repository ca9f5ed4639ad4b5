using System.Linq;
using com.calnero.managers.exchangeManager;
using com.calnero.managers.inventoryManager;
using com.calnero.quests;
using com.calnero.sounds;
using TMPro;
using UnityEngine;
using Xunit;

/// <summary>
/// The popups that MainScene's Hud and the cheat gesture open, used once each through the user's input
/// (taps) as the start takes it, and closed again.
/// </summary>
public class MainSceneTests : System.IDisposable
{
    /// <summary>The errors and exceptions logged while a test runs (none is expected).</summary>
    private readonly System.Collections.Generic.List<string> _errors = new System.Collections.Generic.List<string>();

    public MainSceneTests()
    {
        Application.logMessageReceived += OnLog;
    }

    public void Dispose()
    {
        Application.logMessageReceived -= OnLog;
    }

    private void OnLog(string message, string stack, LogType type)
    {
        if (type == LogType.Error || type == LogType.Exception)
        {
            _errors.Add(message);
        }
    }

    private static PopupManager Popups => GameFixture.Resolve<PopupManager>();

    /// <summary>Loads MainScene as the start does; what the previous scene logged when it went is not this test's.</summary>
    private void Load(float seconds = 5f)
    {
        GameFixture.Load("MainScene", seconds);
        _errors.Clear();
    }

    private static void Tap(string name, float seconds = 1f)
    {
        GameFixture.Input("tap " + name);
        GameFixture.RunSeconds(seconds);
    }

    private static GameObject Find(string name)
    {
        return Object.FindObjectsOfType<Transform>().Where(t => t.name == name).Select(t => t.gameObject).LastOrDefault();
    }

    [Fact]
    public void SettingsPopupTurnsSoundAndMusicOffAndOnAndCloses()
    {
        Load();
        var sound = GameFixture.Resolve<SoundManager>();
        var music = Find("BackgroundMusic").GetComponent<AudioSource>();
        Assert.True(sound.SoundEnable && sound.MusicEnable);
        Assert.Equal(1f, music.volume);

        Tap("SettingsButton");
        Assert.True(Popups.IsOpen<SettingsPopup>());
        Tap("SoundButton");
        Tap("MusicButton");
        Assert.False(sound.SoundEnable);
        Assert.False(sound.MusicEnable);
        // The scene's music is muted, not stopped; each button gives way to its "off" twin.
        Assert.Equal(0f, music.volume);
        Assert.Null(Find("SoundButton"));
        Tap("SoundOffButton");
        Tap("MusicOffButton");
        Assert.True(sound.SoundEnable && sound.MusicEnable);
        Assert.Equal(1f, music.volume);

        Tap("CloseButton");
        Assert.False(Popups.IsOpen<SettingsPopup>());
        Assert.True(_errors.Count == 0, string.Join("\n", _errors));
    }

    private static int Coins => GameFixture.Resolve<InventoryManager>().GetValue(ExchangeType.Currency, (int)CurrencyType.Coin);

    [Fact]
    public void ShopsSellBoostersForCoinsAndCoinsOnlyWhenTheStorePays()
    {
        Load(1f);
        var inventory = GameFixture.Resolve<InventoryManager>();
        try
        {
            // The shop's catalogue comes from the game's server, which the start runs with the operator's catalogue.
            Tap("CoinButton");
            Assert.True(Popups.IsOpen<BankPopup>());
            int coins = Coins;
            // Unpaid: no coins, and the payment-fail popup, closed by a tap on it.
            Tap("BuyButton", 3f);
            Assert.Equal(coins, Coins);
            Assert.True(Popups.IsOpen<PaymentFailPopup>());
            Tap("PaymentFailPopup");
            Assert.False(Popups.IsOpen<PaymentFailPopup>());
            FluxServer.FluxStore.PaysForTests = true;
            Tap("BuyButton", 3f);
            // The tapped card (the newest) shows the coins that it sells.
            string label = Object.FindObjectsOfType<BankPackage>().Last().GetComponentsInChildren<TextMeshProUGUI>().First(t => t.name == "CoinAmountLabel").text;
            int bought = int.Parse(label, System.Globalization.NumberStyles.AllowThousands, System.Globalization.CultureInfo.InvariantCulture);
            Assert.Equal(coins + bought, Coins);
            Tap("CloseButton");
            Assert.False(Popups.IsOpen<BankPopup>());
        }
        finally
        {
            FluxServer.FluxStore.PaysForTests = false;
        }

        // An unlocked booster that the player has none of opens the booster shop from the level popup.
        // (With a life to play, and no unlimited booster running.)
        if (!GameFixture.Resolve<LifeManager>().HasLife())
        {
            GameFixture.Resolve<LifeManager>().GainLife(1, 0);
        }
        foreach (UnlimitedType unlimited in System.Enum.GetValues(typeof(UnlimitedType)))
        {
            GameFixture.Resolve<UnlimitedTypeManager>().End(unlimited);
        }
        foreach (var booster in new[] { Match3.BoosterType.Rainbow, Match3.BoosterType.BombAndFirework })
        {
            GameFixture.Resolve<UnlockManager>().Unlock(UnlockType.Booster, (int)booster);
            inventory.Process(new ExchangeData(ExchangeType.Booster, (int)booster, -inventory.GetValue(ExchangeType.Booster, (int)booster)));
        }
        Tap("PlayButton");
        Tap("doublePlaneBoosterItem/button");
        Assert.True(Find("doublePlaneBoosterItem").GetComponentsInChildren<TextMeshProUGUI>().Any(t => t.name == "notUnlockedText" && t.gameObject.activeSelf));
        Tap("rainbowBoosterItem/button");
        Assert.True(Popups.IsOpen<BoosterShopPopup>());
        int price = int.Parse(Find("priceText").GetComponent<TextMeshProUGUI>().text);
        inventory.Process(new ExchangeData(ExchangeType.Currency, (int)CurrencyType.Coin, price - Coins));
        Tap("BuyButton");
        Assert.Equal(0, Coins);
        Assert.Equal(3, inventory.GetValue(ExchangeType.Booster, (int)Match3.BoosterType.Rainbow));
        Assert.False(Popups.IsOpen<BoosterShopPopup>());
        Assert.Equal("3", Find("rainbowBoosterItem").GetComponentsInChildren<TextMeshProUGUI>().First(t => t.name == "boosterCountText").text);

        // Without the coins the bank opens instead, and nothing is spent.
        Tap("bombFireworkBoosterItem/button");
        Tap("BuyButton");
        Assert.True(Popups.IsOpen<BankPopup>());
        Assert.Equal(3, inventory.GetValue(ExchangeType.Booster, (int)Match3.BoosterType.Rainbow));
        // Closed again one by one: the bank, the booster shop under it, the level popup.
        Tap("CloseButton");
        Assert.True(Popups.IsOpen<BoosterShopPopup>());
        Tap("CloseButton");
        Tap("CloseButton");
        Assert.Null(Popups.CurrentPopup);
        Assert.True(_errors.Count == 0, string.Join("\n", _errors));
    }

    private static int Stars => GameFixture.Resolve<InventoryManager>().GetValue(ExchangeType.Currency, (int)BasicCurrency.STAR);

    private static void GiveStars(int stars)
    {
        GameFixture.Resolve<InventoryManager>().Process(new ExchangeData(ExchangeType.SET, (int)BasicCurrency.STAR, stars - Stars));
    }

    /// <summary>
    /// Spending stars on a task through the same taps is QuestTests' (economy) job; this one leaves the quests as they
    /// are, and the level and stars as it found them.
    /// </summary>
    [Fact]
    public void TasksPopupSwitchesTabsAndSendsAPlayerWithoutStarsToTheNoStarPopup()
    {
        Load(1f);
        var score = GameFixture.Resolve<MockScoreManager>();
        int level = score.GetLevel(), stars = Stars;
        try
        {
            // From level 2 on, MainScene activates the next quest when it loads (level 1 plays the opening only).
            score.SetLevelCheat(System.Math.Max(level, 2));
            GiveStars(0);
            Load();
            ActiveQuest quest = GameFixture.Resolve<ExtendedQuestManager>().GetActiveQuests(q => q.IsVisible() && !q.IsCompleted()).First();

            // The tab takes the popup's input once its rows and progress bar have played in.
            Tap("TasksButton", 3f);
            Assert.True(Popups.IsOpen<TasksPopup>());
            Assert.NotNull(Find("TaskButton"));
            // Its tab buttons switch between the tabs.
            Tap("InboxTabButton");
            Assert.NotNull(Find("InboxTab"));
            Assert.Null(Find("TasksTab"));
            Tap("TasksTabButton");
            Assert.Null(Find("InboxTab"));

            // Without the stars the task is not done: the no-star popup comes instead of the tasks popup.
            Tap("TaskButton");
            Assert.True(Popups.IsOpen<NoStarPopup>());
            Assert.False(Popups.IsOpen<TasksPopup>());
            Assert.False(quest.IsCompleted());
            Assert.Equal(0, Stars);
            Tap("CloseButton");
            Assert.Null(Popups.CurrentPopup);
            Assert.True(_errors.Count == 0, string.Join("\n", _errors));
        }
        finally
        {
            score.SetLevelCheat(level);
            GiveStars(stars);
        }
    }

    /// <summary>The cheat gesture: the cells 1, 1, 6, 4 of a 3x2 grid over the screen, counted from the bottom left.</summary>
    private static void TapCells(params int[] cells)
    {
        foreach (int cell in cells)
        {
            int column = (cell - 1) % 3, row = (cell - 1) / 3;
            GameFixture.Input("tap " + (Screen.width * (column + 0.5f) / 3f) + " " + (Screen.height * (row + 0.5f) / 2f));
        }
        GameFixture.RunSeconds(1f);
    }

    [Fact]
    public void CheatGestureOpensTheCheatPopupWhoseScoresCheatSetsTheTypedCoins()
    {
        Load();
        // A wrong cell restarts the sequence.
        TapCells(1, 1, 5, 4);
        Assert.False(Popups.IsOpen<CheatPopup>());
        TapCells(1, 1, 6, 4);
        Assert.True(Popups.IsOpen<CheatPopup>());

        var inventory = GameFixture.Resolve<InventoryManager>();
        var kinds = new[] { ScoreType.COIN, ScoreType.GEM, ScoreType.WOOD, ScoreType.BRICK, ScoreType.METAL };
        int[] before = kinds.Select(k => inventory.GetValue(ExchangeType.MATERIAL, (int)k)).ToArray();
        try
        {
            // The Scores cheat shows an amount per kind and an action; the player types the coins wanted, picks
            // "Set" (rather than "Increase") and applies it.
            Tap("\"Scores\"");
            var coinField = Find("ArgumentContainer").GetComponentsInChildren<UnityEngine.UI.InputField>().First();
            Assert.Equal("5000", coinField.text);
            var action = Find("ArgumentContainer").GetComponentInChildren<UnityEngine.UI.Dropdown>();
            action.value = action.options.FindIndex(o => o.text == "Set");
            // Typed, then the edit ends (as when the field loses focus).
            coinField.text = "1234";
            coinField.onEndEdit.Invoke(coinField.text);
            Tap("ApplyButton");
            Assert.Equal(1234, inventory.GetValue(ExchangeType.MATERIAL, (int)ScoreType.COIN));
            Assert.Equal("1234", Find("Coin").GetComponentInChildren<TextMeshProUGUI>().text);

            Tap("CloseButton");
            Assert.False(Popups.IsOpen<CheatPopup>());
            Assert.True(_errors.Count == 0, string.Join("\n", _errors));
        }
        finally
        {
            for (int i = 0; i < kinds.Length; i++)
            {
                inventory.Process(new ExchangeData(ExchangeType.MATERIAL, (int)kinds[i], before[i] - inventory.GetValue(ExchangeType.MATERIAL, (int)kinds[i])));
            }
        }
    }
}
