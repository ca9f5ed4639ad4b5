using System;
using System.Collections.Generic;
using System.Linq;
using com.calnero.managers.cheatManager;
using com.calnero.managers.inventoryManager;
using FluxCore.DataGenerator;
using UnityEngine;
using Xunit;

/// <summary>
/// Every cheat of the game, as the cheat popup's CheatView runs it: picked (injected from the
/// scene's container, Prepare), then its Apply button and its own buttons pressed.
/// </summary>
public class CheatTests
{
    /// <summary>Every BaseCheat class in the game.</summary>
    public static IEnumerable<object[]> CheatTypes()
    {
        return typeof(CheatScores).Assembly.GetTypes()
            .Where(t => typeof(BaseCheat).IsAssignableFrom(t) && !t.IsAbstract)
            .OrderBy(t => t.Name, StringComparer.Ordinal)
            .Select(t => new object[] { t.Name });
    }

    /// <summary>
    /// Buttons left unpressed: they crash the app on purpose, jump the story and reload the scene, or
    /// (DiskFill's Apply) write until the disk is full.
    /// </summary>
    private static readonly HashSet<string> NotPressed = new HashSet<string>
    {
        "CheatCrash/Native Exception", "CheatDiskFill/Apply", "CheatQuest/*",
    };

    /// <summary>What a user types or picks in a cheat's fields before Apply, where the default names nothing.</summary>
    private static readonly Dictionary<string, Action<BaseCheat>> Entered = new Dictionary<string, Action<BaseCheat>>
    {
        ["CheatNewspaper"] = c => CheatArgumentHelper.SetIntArgument(c, "NewspaperDataId", 1),
        ["CheatUnlimited"] = c => Pick(c, "Type", UnlimitedType.Life.ToString()),
        ["CheatCutscene"] = c => CheatArgumentHelper.SetStringArgument(c, "CutsceneName", "IntroDialog"),
        ["CheatDialog"] = c => CheatArgumentHelper.SetStringArgument(c, "DialogID", "dialog_1"),
        ["CheatPayment"] = c => CheatArgumentHelper.SetIntArgument(c, "TotalPayment", 1234),
        ["CheatLevel"] = c => CheatArgumentHelper.SetIntArgument(c, "LevelSet", CheatArgumentHelper.GetIntArgument(c, "LevelSet").Value + 1),
        ["CheatSpecialOfferActivate"] = c => CheatArgumentHelper.SetIntArgument(c, "SpecialOfferId", 1),
    };

    private static void Pick(BaseCheat cheat, string key, string option)
    {
        var dropdown = (CheatArgumentDropdown)cheat.argumentDictionary[CheatArgumentHelper.PrefixDropdown + key];
        dropdown.Selected = dropdown.Options.IndexOf(option);
    }

    [Theory]
    [MemberData(nameof(CheatTypes))]
    public void EachCheatIsListedAndRuns(string name)
    {
        GameFixture.Load("MainScene", 1f);
        var manager = GameFixture.Resolve<CheatManager>();
        Assert.True(manager.IsReady());
        BaseCheat cheat = manager.GetCheatList().SingleOrDefault(c => c.GetType().Name == name);
        Assert.NotNull(cheat);

        _coins = GameFixture.Resolve<InventoryManager>().GetValue(ExchangeType.SCORE, ScoreType.COIN);
        _tries = GameFixture.Resolve<Match3ResultTracker>().GetTryCount();
        _level = GameFixture.Resolve<MockScoreManager>().GetLevel();
        _payment = GameFixture.Resolve<DataManager>().GetData<FluxPaymentData>("Payment").TotalPayment;
        _boosters = GameFixture.Resolve<UnlockManager>().GetUnlocked(UnlockType.Booster).ToList();

        var weekly = GameFixture.Resolve<WeeklyEventManager>().eventCollection.weeklyEvents
            .Select(e => new[] { (int)e.startDay, e.startHour, (int)e.endDay, e.endHour }).ToList();
        var errors = new List<string>();
        Application.LogCallback onLog = (message, trace, type) =>
        {
            if (type == LogType.Exception)
            {
                errors.Add(message + "\n" + string.Join("\n", (trace ?? "").Split('\n').Take(4)));
            }
        };
        var view = new GameObject("CheatView").AddComponent<CheatView>();
        GameFixture.Scene.InjectGameObject(view.gameObject);
        Application.logMessageReceived += onLog;
        try
        {
            view.SetCheat(cheat);
            Assert.Same(cheat, view.Cheat);
            Action<BaseCheat> enter;
            if (Entered.TryGetValue(name, out enter))
            {
                enter(cheat);
            }
            if (!NotPressed.Contains(name + "/Apply"))
            {
                view.Apply();
                CheckApplied(name, cheat);
            }
            foreach (CheatArgumentButton button in cheat.argumentDictionary.Values.OfType<CheatArgumentButton>().ToList())
            {
                if (!NotPressed.Contains(name + "/" + button.Key) && !NotPressed.Contains(name + "/*"))
                {
                    button.Callback();
                    if (name == "CheatSounds")
                    {
                        // One sound shows it; the others' clips stay unloaded for the sound tests.
                        break;
                    }
                }
            }
            GameFixture.RunSeconds(0.5f);
            if (name == "CheatTimeScale")
            {
                Assert.Equal(8f, Time.timeScale);
            }
        }
        finally
        {
            Application.logMessageReceived -= onLog;
            UnityEngine.Object.Destroy(view.gameObject);
            Undo(name, weekly);
        }
        if (name == "CheatCrash")
        {
            Assert.StartsWith("System.Exception: Test Exception", Assert.Single(errors));
            // The crash screen that may follow stops saving until a restart; the next tests start afresh.
            foreach (ExceptionPopup popup in UnityEngine.Object.FindObjectsOfType<ExceptionPopup>())
            {
                UnityEngine.Object.Destroy(popup.gameObject);
            }
            var data = GameFixture.Resolve<DataManager>();
            data.EnableLocalSync = data.EnableCloudSync = true;
            return;
        }
        Assert.True(errors.Count == 0, string.Join("\n", errors));
    }

    /// <summary>
    /// Puts back what a cheat leaves behind for the tests that follow in this process: the level,
    /// the week's event times, timed perks, the payment record, the time scale, open popups and a
    /// running auto player.
    /// </summary>
    private static void Undo(string name, List<int[]> weekly)
    {
        Time.timeScale = 1f;
        GameFixture.Resolve<MockScoreManager>().SetLevelCheat(_level);
        var events = GameFixture.Resolve<WeeklyEventManager>().eventCollection.weeklyEvents;
        for (int i = 0; i < events.Count; i++)
        {
            events[i].startDay = (DayOfWeek)weekly[i][0];
            events[i].startHour = weekly[i][1];
            events[i].endDay = (DayOfWeek)weekly[i][2];
            events[i].endHour = weekly[i][3];
        }
        var unlimited = GameFixture.Resolve<UnlimitedTypeManager>();
        foreach (UnlimitedType type in new[] { UnlimitedType.Life, UnlimitedType.BombAndFirework })
        {
            if (unlimited.IsActive(type))
            {
                unlimited.End(type);
            }
        }
        if (name == "CheatPayment")
        {
            var data = GameFixture.Resolve<DataManager>();
            var payment = data.GetData<FluxPaymentData>("Payment");
            payment.TotalPayment = _payment;
            data.SetData("Payment", payment);
        }
        // Boosters unlocked by the cheat are locked again (the manager's own list), so later scenes
        // do not queue claim popups for them.
        GameFixture.Resolve<UnlockManager>().GetUnlocked(UnlockType.Booster).RemoveAll(id => !_boosters.Contains(id));
        if (name == "CheatSpecialOfferActivate")
        {
            GameFixture.Resolve<SpecialOfferManager>().DeactivateActiveOffer();
        }
        if (name == "CheatRateAppShow" && GameFixture.Resolve<PopupManager>().IsOpen<RateAppPopup>())
        {
            // The player says no to the asked rating, which ends the asking.
            GameFixture.Input("tap NoButton");
        }
        // A cutscene that the cheat started (a skin's) plays to its end: cut off by the next scene load, it would keep its hold on
        // the saved-data conflict popup.
        var cutscenes = GameFixture.Resolve<CutsceneManager>();
        for (int i = 0; i < 60 && cutscenes.IsAnyCutsceneRunning(); i++)
        {
            GameFixture.RunSeconds(1f);
        }
        if (UnityEngine.Object.FindObjectOfType<AutoPlayer>() != null)
        {
            GameFixture.Input("tap StopButton");
        }
        var popups = GameFixture.Resolve<PopupManager>();
        for (int i = 0; i < 5 && popups.CurrentPopup != null; i++)
        {
            popups.Hide(popups.CurrentPopup);
            GameFixture.RunSeconds(0.5f);
        }
    }

    private static int _payment;
    private static List<int> _boosters;
    private static int _coins;
    private static int _tries;
    private static int _level;

    /// <summary>What the cheat says its Apply changes, where it is kept.</summary>
    private static void CheckApplied(string name, BaseCheat cheat)
    {
        var inventory = GameFixture.Resolve<InventoryManager>();
        switch (name)
        {
            case "CheatScores":
                Assert.Equal(_coins + 5000, inventory.GetValue(ExchangeType.SCORE, ScoreType.COIN));
                break;
            case "CheatEasyMode":
                Assert.True(GameFixture.Resolve<Match3ResultTracker>().GetTryCount() >= _tries + 20);
                break;
            case "CheatBoosterUnlock":
                Assert.True(GameFixture.Resolve<UnlockManager>().IsUnlocked(UnlockType.Booster, 5));
                break;
            case "CheatPayment":
                Assert.Equal(1234, GameFixture.Resolve<DataManager>().GetData<FluxPaymentData>("Payment").TotalPayment);
                break;
            case "CheatUnlimited":
                Assert.InRange(GameFixture.Resolve<UnlimitedTypeManager>().GetRemainingTime(UnlimitedType.Life), 1790, 1800);
                break;
            case "CheatLevel":
                Assert.Equal(_level + 1, GameFixture.Resolve<MockScoreManager>().GetLevel());
                break;
        }
    }

    /// <summary>A button is kept under its own kind, so an info line of the same name stays beside it.</summary>
    [Fact]
    public void AnInfoAndAButtonOfOneNameBothStay()
    {
        var cheat = new CheatTimeScale();
        cheat.SetInfo("x1", "normal speed");
        cheat.Prepare();
        Assert.IsType<CheatArgumentInfo>(cheat.argumentDictionary[CheatArgumentHelper.PrefixInfo + "x1"]);
        Assert.IsType<CheatArgumentButton>(cheat.argumentDictionary[CheatArgumentHelper.PrefixButton + "x1"]);
    }
}
