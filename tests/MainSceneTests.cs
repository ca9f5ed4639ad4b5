using System.Linq;
using com.calnero.managers.exchangeManager;
using com.calnero.managers.inventoryManager;
using com.calnero.quests;
using com.calnero.sounds;
using FluxCore.Adaptors;
using TMPro;
using UnityEngine;
using Xunit;

/// <summary>
/// The popups that MainScene's start, its Hud and the cheat gesture open, used once each through the user's input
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
        // The buy leaves the locked booster locked: a tap on it opens no shop.
        Tap("doublePlaneBoosterItem/button");
        Assert.False(Popups.IsOpen<BoosterShopPopup>());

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
            SpunToday();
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

    /// <summary>
    /// The cheat menu's dropdowns, opened and picked by taps: Skin with the second skin for area 1 selects and saves it for
    /// the area's items; Unlimited with type Rainbow shows the rainbow's time in the level popup, and the level starts with
    /// a Rainbow that its first move does not spend.
    /// </summary>
    [Fact]
    public void CheatDropdownsPickAnAreaSkinAndAnUnlimitedRainbow()
    {
        Load();
        var score = GameFixture.Resolve<MockScoreManager>();
        var boosters = GameFixture.Resolve<UnlockManager>().GetUnlocked(UnlockType.Booster).ToList();
        int level = score.GetLevel();
        try
        {
            TapCells(1, 1, 6, 4);
            Tap("\"Skin\"");
            Tap("\"Area 1\"");
            Tap("\"Skin 2\"");
            Tap("ApplyButton", 5f);
            var saved = GameFixture.Resolve<FluxCore.DataGenerator.DataManager>().GetData<FluxSkinData>("Skin").selectionInfo;
            var items = GameFixture.Resolve<ItemDataManager>().GetAllItems().Where(i => i.skinnable && i.areaNo == 1).ToList();
            Assert.NotEmpty(items);
            Assert.All(items, i => Assert.Equal((1, 1), (GameFixture.Resolve<SkinInfoManager>().GetSelectedSkin(i.id), saved[i.id.ToString()])));

            // A level with no tutorial (which would hold the boosters back); what the scene opened on loading is closed
            // first, and is not this test's.
            score.SetLevelCheat(5);
            Load();
            for (int i = 0; i < 10 && Popups.CurrentPopup != null; i++)
            {
                Popups.Hide(Popups.CurrentPopup);
                GameFixture.RunSeconds(2f);
            }
            _errors.Clear();
            TapCells(1, 1, 6, 4);
            Tap("\"Unlimited\"");
            Tap("ArgumentDropdown");
            Tap("\"Rainbow\"");
            Tap("ApplyButton");
            Tap("CloseButton");
            Tap("PlayButton");
            Assert.Matches("^00:(29|30):", Find("rainbowBoosterItem").transform.Find("unlimitedRemainingTime").GetComponentInChildren<TextMeshProUGUI>().text);
            Tap("LevelEnterPopup/PlayButton", 6f);
            Assert.Contains(GameFixture.Resolve<Match3.LevelManager>().currentLevel.squares.Values,
                s => s.HasDrop() && s.container.drop.type == Match3.DropType.Rainbow);
            var inventory = GameFixture.Resolve<InventoryManager>();
            int rainbows = inventory.GetValue(ExchangeType.BoosterInventory, (int)Match3.BoosterType.Rainbow);
            Match3.LimitManager.Instance.TriggerMove();
            Assert.Equal(rainbows, inventory.GetValue(ExchangeType.BoosterInventory, (int)Match3.BoosterType.Rainbow));
            Assert.True(_errors.Count == 0, string.Join("\n", _errors));
        }
        finally
        {
            GameFixture.Resolve<UnlimitedTypeManager>().End(UnlimitedType.Rainbow);
            GameFixture.Resolve<UnlockManager>().GetUnlocked(UnlockType.Booster).RemoveAll(id => !boosters.Contains(id));
            score.SetLevelCheat(level);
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
            // "Set" (rather than "Increase") in the action's list and applies it, which lowers the coins it had.
            inventory.Process(new ExchangeData(ExchangeType.MATERIAL, (int)ScoreType.COIN, 5000));
            Tap("\"Scores\"");
            var coinField = Find("ArgumentContainer").GetComponentsInChildren<UnityEngine.UI.InputField>().First();
            Assert.Equal("5000", coinField.text);
            Tap("ArgumentDropdown");
            Tap("\"Set\"");
            // Typed, then the edit ends (as when the field loses focus).
            GameFixture.Input("type \"COIN\" 1234");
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

    /// <summary>Closes what MainScene queued on loading (booster claims, news, ...), as the player would.</summary>
    private static void CloseQueuedPopups()
    {
        for (int i = 0; i < 10 && Popups.CurrentPopup != null; i++)
        {
            Popups.Hide(Popups.CurrentPopup);
            GameFixture.RunSeconds(0.5f);
        }
    }

    /// <summary>The HUD's orange event button is shown with its countdown running (text written again each second).</summary>
    private static void AssertOrangeEventShown()
    {
        Assert.NotNull(Find("OrangeEventButton"));
        var countdown = Find("OrangeEventCountdownUi").GetComponentInChildren<TextMeshProUGUI>();
        countdown.text = "";
        GameFixture.RunSeconds(1.1f);
        Assert.NotEmpty(countdown.text);
    }

    /// <summary>
    /// At level 3 with the orange event on (its cheat widens it to the whole week), each new HUD shows the event's
    /// button and countdown: in MainScene, back from a level, and when MainScene loads afresh as at a restart.
    /// </summary>
    [Fact]
    public void TheOrangeEventsButtonAndCountdownShowOnEachHudWhileItRuns()
    {
        Load(1f);
        var score = GameFixture.Resolve<MockScoreManager>();
        var weekly = GameFixture.Resolve<WeeklyEventManager>();
        WeeklyEventInfo info = weekly.GetEventInfo(WeeklyEventType.OrangeEvent);
        int level = score.GetLevel();
        var days = new[] { info.startDay, info.endDay };
        var hours = new[] { info.startHour, info.endHour };
        try
        {
            Cheat("Level", "3");
            Cheat("OrangeEvent");
            CloseQueuedPopups();
            AssertOrangeEventShown();

            Tap("PlayButton");
            Tap("LevelEnterPopup/PlayButton", 5f);
            Assert.Equal("Match3Scene", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
            Tap("ReturnButton", 8f);
            Assert.Equal("MainScene", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
            AssertOrangeEventShown();

            Load();
            AssertOrangeEventShown();
        }
        finally
        {
            score.SetLevelCheat(level);
            info.startDay = days[0];
            info.endDay = days[1];
            info.startHour = hours[0];
            info.endHour = hours[1];
            weekly.CheckEvents();
            CloseQueuedPopups();
        }
    }

    /// <summary>
    /// The connect buttons (settings: Facebook and Google; the life request popup: Facebook) each ask their vendor's
    /// sign-in, which answers not signed in: Facebook's failure opens ConnectionFailPopup, Google's the confirmation
    /// popup that names the vendor.
    /// </summary>
    [Fact]
    public void ConnectButtonsAskTheirVendorsSignInAndTellItFailed()
    {
        Load(1f);
        CloseQueuedPopups();
        var asked = new System.Collections.Generic.List<string>();
        Application.LogCallback onLog = (message, stack, type) =>
        {
            if (message.StartsWith("[SocialSignIn]"))
            {
                asked.Add(message.Split(' ')[1]);
            }
        };
        Application.logMessageReceived += onLog;
        try
        {
            Tap("SettingsButton");
            Tap("FBButton/ConnectButton");
            Assert.True(Popups.IsOpen<ConnectionFailPopup>());
            // A tap outside it quits the game, so it is closed as the game's end would.
            Popups.Hide<ConnectionFailPopup>();
            Tap("GPButton/ConnectButton");
            Assert.True(Popups.IsOpen<ConfirmationPopup>());
            Tap("OneButtonModeAccept");
            Tap("SettingsPopup/CloseButton");

            Tap("LifeButton");
            Tap("AskForLifeButton");
            Tap("LifeRequestPopup/ConnectButton/ConnectButton");
            Assert.True(Popups.IsOpen<ConnectionFailPopup>());
            Popups.Hide<ConnectionFailPopup>();
            Tap("LifeRequestPopup/CloseButton");
        }
        finally
        {
            Application.logMessageReceived -= onLog;
            CloseQueuedPopups();
        }
        Assert.Equal(new[] { "Facebook", "An_Game_Connector", "Facebook" }, asked);
        Assert.True(_errors.Count == 0, string.Join("\n", _errors));
    }

    /// <summary>From level 3 (Settings.json), a player not signed in to Facebook has the HUD button that opens its popup.</summary>
    [Fact]
    public void AtLevel3TheNotConnectedHudButtonOpensItsPopup()
    {
        Load(1f);
        var score = GameFixture.Resolve<MockScoreManager>();
        int level = score.GetLevel();
        try
        {
            Cheat("Level", "3");
            // The button decides when MainScene loads (the first time it also queues its popup, closed with the rest).
            Load();
            CloseQueuedPopups();
            _errors.Clear();
            Tap("FacebookNotConnectedHudButton");
            Assert.True(Popups.IsOpen<FacebookNotConnectedPopup>());
            Tap("FacebookNotConnectedPopup/CloseButton");
            Assert.Null(Popups.CurrentPopup);
            Assert.True(_errors.Count == 0, string.Join("\n", _errors));
        }
        finally
        {
            score.SetLevelCheat(level);
            CloseQueuedPopups();
        }
    }

    /// <summary>
    /// Two days on, the characters' gift of two lives waits in the inbox: accepted with room for one life, one comes
    /// and the row tells of the other; accepted again, the second comes and the row goes.
    /// </summary>
    [Fact]
    public void TheCharactersTwoLifeGiftsAreAcceptedFromTheInboxOneByOne()
    {
        Load(1f);
        CloseQueuedPopups();
        var score = GameFixture.Resolve<MockScoreManager>();
        var lives = GameFixture.Resolve<LifeManager>();
        int level = score.GetLevel();
        try
        {
            score.SetLevelCheat(System.Math.Max(level, 2));
            // The first look at the inbox starts the gift's clock.
            Tap("TasksButton", 3f);
            Tap("InboxTabButton");
            Tap("TasksPopup/CloseButton");
            FluxCore.Adaptors.Timestamp.SetServerTime(System.DateTimeOffset.UtcNow.ToUnixTimeSeconds() + 49 * 3600);
            GameFixture.RunSeconds(0.1f);
            lives.GainLife(lives.GetMaxGainAmount(), 0);
            lives.SpendLife(1, 100020, 1);

            Tap("TasksButton", 3f);
            Tap("InboxTabButton");
            var item = Object.FindObjectOfType<InboxItemNPCLifeReceived>();
            TMP_Text message = Find("MessageLabel").GetComponent<TMP_Text>();
            Assert.Equal("Sandy and a friend sent you lives!", message.text);
            Tap("AcceptButton", 3f);
            Assert.Equal(LifeManager.MaxLife, lives.GetLife());
            Assert.Equal("Summer sent you a life!", message.text);
            Assert.Null(Find("Avatar1"));
            Assert.NotNull(Find("Avatar2"));

            lives.SpendLife(1, 100020, 1);
            Tap("AcceptButton", 3f);
            Assert.Equal(LifeManager.MaxLife, lives.GetLife());
            Assert.True(item == null);
            Tap("TasksPopup/CloseButton");
            Assert.True(_errors.Count == 0, string.Join("\n", _errors));
        }
        finally
        {
            FluxCore.Adaptors.Timestamp.SetServerTime(System.DateTimeOffset.UtcNow.ToUnixTimeSeconds());
            score.SetLevelCheat(level);
            lives.GainLife(lives.GetMaxGainAmount(), 0);
            CloseQueuedPopups();
        }
    }

    private static int Level
    {
        get { return GameFixture.Resolve<MockScoreManager>().GetLevel(); }
        set { GameFixture.Resolve<MockScoreManager>().SetLevelCheat(value); }
    }

    /// <summary>The wheel of fortune was spun today, so the start does not offer it.</summary>
    internal static void SpunToday()
    {
        if (GameFixture.Resolve<SpinManager>().IsSpinReady())
        {
            GameFixture.Resolve<SpinManager>().OnSpin();
        }
    }

    /// <summary>A cheat through the cheat gesture: picked, its toggle turned and its field typed when asked, applied; the menu closed.</summary>
    private static void Cheat(string name, string typed = null, bool toggle = false)
    {
        TapCells(1, 1, 6, 4);
        Tap("\"" + name + "\"");
        if (toggle)
        {
            Tap("ArgumentToggle");
        }
        if (typed != null)
        {
            GameFixture.Input("type InputField " + typed);
        }
        Tap("ApplyButton");
        if (Popups.IsOpen<CheatPopup>())
        {
            Tap("CloseButton");
        }
    }

    /// <summary>A restart for a manager that reads its settings once, when the game starts: its start runs again.</summary>
    private static void StartAgain(object manager)
    {
        var start = (System.Collections.IEnumerator)manager.GetType()
            .GetMethod("InitializeManager", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(manager, null);
        while (start.MoveNext())
        {
        }
    }

    /// <summary>What the player holds of a reward's kind: coins, boosters of its type, or seconds of unlimited life.</summary>
    private static int Holding(ExchangeData reward)
    {
        if (reward.Type == ExchangeType.UnlimitedType)
        {
            return GameFixture.Resolve<UnlimitedTypeManager>().GetRemainingTime((UnlimitedType)reward.SubType);
        }
        return GameFixture.Resolve<InventoryManager>().GetValue(reward.Type, reward.SubType);
    }

    /// <summary>Each reward was paid once: its kind grew by its value (a running timer less a minute at most).</summary>
    private static void AssertPaid(System.Collections.Generic.List<ExchangeData> rewards, int[] before)
    {
        for (int i = 0; i < rewards.Count; i++)
        {
            int grown = Holding(rewards[i]) - before[i];
            Assert.InRange(grown, rewards[i].Type == ExchangeType.UnlimitedType ? rewards[i].Value - 60 : rewards[i].Value, rewards[i].Value);
        }
    }

    [Fact]
    public void ASpecialOfferActivatedByTheCheatIsShownAtTheStartAndItsBuyAnswersUnpaid()
    {
        Load(1f);
        var offers = GameFixture.Resolve<SpecialOfferManager>();
        try
        {
            foreach (int id in new[] { 1, 2 })
            {
                Cheat("SpecialOfferActivate", id.ToString());
                Load();
                Tap("SpecialOfferButton");
                Assert.True(Popups.IsOpen<SpecialOfferPopup>());
                Assert.Equal(id, offers.GetActiveSpecialOffer().Id);
                Assert.StartsWith(offers.GetActiveSpecialOffer().PaymentPackage.price.ToString(System.Globalization.CultureInfo.InvariantCulture),
                    Find("NewPrice").GetComponent<TextMeshProUGUI>().text);
                int coins = Coins;
                Tap("BuyButton", 3f);
                Assert.Equal(coins, Coins);
                Assert.True(Popups.IsOpen<PaymentFailPopup>());
                Tap("PaymentFailPopup");
                Assert.Null(Popups.CurrentPopup);
                Assert.True(offers.HaveActiveOffer());
            }
            Assert.True(_errors.Count == 0, string.Join("\n", _errors));
        }
        finally
        {
            offers.DeactivateActiveOffer();
        }
    }

    /// <summary>
    /// Ready at the start (never spun, then a day later), the wheel opens, stops where the player stops it on a package of
    /// SpinPackages.json, pays that package, and does not open again until its cooldown is over.
    /// </summary>
    [Fact]
    public void TheSpinWheelOpensWhenReadyPaysWhereItStopsAndWaitsForItsCooldown()
    {
        Load(1f);
        var spin = GameFixture.Resolve<SpinManager>();
        int level = Level;
        try
        {
            Level = 2;
            spin.DeleteTimeEntry();
            for (int day = 0; day < 2; day++)
            {
                Load();
                Assert.True(Popups.IsOpen<SpinPopup>());
                GameFixture.RunSeconds(2f);
                Tap("StopButton", 15f);
                bool jackpot = Popups.IsOpen<JackpotPopup>();
                Assert.True(jackpot || Popups.IsOpen<SpinRewardPopup>());
                string text = jackpot ? null : Find("SpinRewardPopup").GetComponentInChildren<UnityEngine.UI.Text>().text;
                SpinPackage package = spin.SpinPackageCollection.Packages.Single(p => jackpot ? p.IsJackpot() : p.Text.Replace("[[minutes]]", "minutes") == text);
                int[] before = package.Rewards.Select(Holding).ToArray();
                Tap(jackpot ? "JackpotPopup" : "SpinRewardPopup", 2f);
                Assert.Null(Popups.CurrentPopup);
                AssertPaid(package.Rewards, before);

                Assert.False(spin.IsSpinReady());
                Load();
                Assert.False(Popups.IsOpen<SpinPopup>());
                // The next day the cooldown is over.
                Timestamp.SetServerTime(Timestamp.GetServerTimeInSeconds() + spin.GetTimeInterval());
            }
            Assert.True(_errors.Count == 0, string.Join("\n", _errors));
        }
        finally
        {
            Timestamp.SetServerTime(System.DateTimeOffset.UtcNow.ToUnixTimeSeconds());
            Level = level;
        }
    }

    [Fact]
    public void TheDailyGiftOpensFromItsReadyButtonShowsItsRewardAndPaysItWhenClosed()
    {
        Load(1f);
        var gift = GameFixture.Resolve<DailyGiftManager>();
        int level = Level;
        try
        {
            Level = 2;
            SpunToday();
            gift.DeleteTimeEntry();
            Load();
            Tap("DailyGiftReadyButton");
            Assert.True(Popups.IsOpen<DailyGiftPopup>());
            var rewards = Object.FindObjectsOfType<RewardsAreaItem>().Select(i => i.GetRewardData()).ToList();
            Assert.NotEmpty(rewards);
            int[] before = rewards.Select(Holding).ToArray();
            // The first tap opens the box, the second closes the popup.
            Tap("DailyGiftPopup", 2f);
            Tap("DailyGiftPopup", 2f);
            Assert.False(Popups.IsOpen<DailyGiftPopup>());
            AssertPaid(rewards, before);
            Assert.False(gift.IsDailyGiftReady());
            Assert.Null(Find("DailyGiftReadyButton"));
            Assert.True(_errors.Count == 0, string.Join("\n", _errors));
        }
        finally
        {
            Level = level;
        }
    }

    [Fact]
    public void AComebackClaimGivesTheUnlimitedLifeThatTheHudShows()
    {
        Load(1f);
        var comeback = GameFixture.Resolve<ComebackManager>();
        var unlimited = GameFixture.Resolve<UnlimitedTypeManager>();
        int level = Level;
        try
        {
            Level = 2;
            SpunToday();
            Load();
            // Due at once, for an hour of unlimited life.
            Cheat("ComebackReward", null, true);
            StartAgain(comeback);
            Load();
            Assert.True(Popups.IsOpen<ComebackPopup>());
            Tap("ClaimButton", 2f);
            Assert.False(Popups.IsOpen<ComebackPopup>());
            Assert.InRange(unlimited.GetRemainingTime(UnlimitedType.Life), 3590, 3600);
            Assert.Matches(@"^(1:00:00|59:5\d)$", Find("Time").GetComponent<TextMeshProUGUI>().text);
            Assert.True(_errors.Count == 0, string.Join("\n", _errors));
        }
        finally
        {
            PlayerPrefs.SetInt("ComebackCheat", 0);
            StartAgain(comeback);
            unlimited.End(UnlimitedType.Life);
            Level = level;
        }
    }

    [Fact]
    public void TheUpdateRewardShowsTheReleaseNewsOnceAndPaysItsPack()
    {
        Load(1f);
        int level = Level;
        try
        {
            Level = 2;
            SpunToday();
            Load();
            Cheat("UpdateReward", "1.2.0", true);
            StartAgain(GameFixture.Resolve<UpdateRewardManager>());
            Load();
            Assert.True(Popups.IsOpen<RelaseNewsPopup>());
            int coins = Coins;
            Tap("ClaimButton");
            Assert.False(Popups.IsOpen<RelaseNewsPopup>());
            Assert.Equal(coins + GameFixture.Resolve<RewardPackManager>().Get("Newspaper-RelaseNews").Rewards[0].Value, Coins);
            StartAgain(GameFixture.Resolve<UpdateRewardManager>());
            Load();
            Assert.Null(Popups.CurrentPopup);
            Assert.True(_errors.Count == 0, string.Join("\n", _errors));
        }
        finally
        {
            PlayerPrefs.SetInt("UpdateCheat", 0);
            Level = level;
        }
    }

    [Fact]
    public void NewspapersPayTheirRewardsOnceReadAndCommunityNewsClosesWithItsButton()
    {
        Load(1f);
        int level = Level;
        try
        {
            Level = 3;
            SpunToday();
            PlayerPrefs.DeleteKey("CommunityNews.Seen");
            Load();
            while (Popups.IsOpen<BoosterClaimPopup>() || Popups.IsOpen<FacebookNotConnectedPopup>())
            {
                Popups.Hide(Popups.CurrentPopup);
                GameFixture.RunSeconds(1f);
            }
            // The two pieces of community news, one after the other, each closed by its button.
            foreach (string title in new[] { "newspaper.3.title", "newspaper.4.title" })
            {
                Assert.True(Popups.IsOpen<CommunityNewsPopup>());
                Assert.Equal(GameFixture.Resolve<com.calnero.localization.LocalizationManager>().GetLocalizedString(title), Find("TitleLabel").GetComponent<TextMeshProUGUI>().text);
                Tap("CloseButton");
            }
            Assert.Null(Popups.CurrentPopup);

            // Two newspapers of 100 coins each (in a mailbox emptied first), read one after the other from the HUD's button.
            var mailbox = GameFixture.Resolve<NewspaperManager>();
            mailbox.MailboxNewspapers.ToList().ForEach(mailbox.RemoveNewspaper);
            Cheat("Newspaper", "1");
            Cheat("Newspaper", "1");
            for (int i = 0; i < 2; i++)
            {
                int coins = Coins;
                Tap("NewspaperButton");
                Assert.True(Popups.IsOpen<NewspaperPopup>());
                Tap("CloseButton");
                Assert.False(Popups.IsOpen<NewspaperPopup>());
                Assert.Equal(coins + 100, Coins);
            }
            Assert.Null(Find("NewspaperButton"));
            // Read, they are gone from the saved mailbox that the next start reads; the news is not shown again.
            PlayerPrefs.Reload();
            Assert.DoesNotContain("newspaper.1.title", PlayerPrefs.GetString("NewspaperManager.Mailbox", string.Empty));
            Load();
            Assert.Null(Popups.CurrentPopup);
            Assert.True(_errors.Count == 0, string.Join("\n", _errors));
        }
        finally
        {
            Level = level;
        }
    }
}
