using System.Collections.Generic;
using System.Linq;
using com.calnero.localization;
using com.calnero.managers.cheatManager;
using com.calnero.managers.exchangeManager;
using com.calnero.managers.inventoryManager;
using com.calnero.quests;
using UnityEngine;
using Xunit;

/// <summary>
/// The cafe's life in MainScene (customers, Meg's idles, item taps) and the story's after-scenes that restore it (a
/// dialog, a walk, a repair, a skin choice), run from the area, locator and character placeholders.
/// </summary>
public class CafeTests : System.IDisposable
{
    private readonly List<string> _errors = new List<string>();
    private readonly int _level;

    public CafeTests()
    {
        GameFixture.Load("MainScene", 1f);
        _level = GameFixture.Resolve<MockScoreManager>().GetLevel();
        Application.logMessageReceived += OnLog;
    }

    /// <summary>The tests that follow in this process find the story and the level as they were (as QuestTests leaves them).</summary>
    public void Dispose()
    {
        Application.logMessageReceived -= OnLog;
        var questManager = GameFixture.Resolve<QuestManager>();
        foreach (ActiveQuest reached in questManager.activeQuestCollection.ActiveQuestList.ToList())
        {
            questManager.DeactivateQuest(reached.Id);
        }
        GameFixture.Resolve<ExtendedQuestManager>().ActivateNextQuest();
        GameFixture.Resolve<MockScoreManager>().SetLevelCheat(_level);
        GameFixture.Load("MainScene", 1f);
    }

    private void OnLog(string message, string stack, LogType type)
    {
        if (type == LogType.Error || type == LogType.Exception)
        {
            _errors.Add(message);
        }
    }

    private void AssertNoError()
    {
        Assert.True(_errors.Count == 0, string.Join("\n", _errors));
    }

    private static GameObject Find(string path)
    {
        return Object.FindObjectsOfType<Transform>().Select(t => t.gameObject).LastOrDefault(g => g.name == path || Path(g.transform).EndsWith("/" + path));
    }

    private static string Path(Transform t)
    {
        return t.parent == null ? t.name : Path(t.parent) + "/" + t.name;
    }

    /// <summary>A cheat of the cheat menu, as its view runs it: picked, its fields set, then a button (Apply when none).</summary>
    private static void Cheat<T>(string button, System.Action<T> enter = null) where T : BaseCheat
    {
        T cheat = GameFixture.Resolve<CheatManager>().GetCheatList().OfType<T>().Single();
        var view = new GameObject("CheatView").AddComponent<CheatView>();
        GameFixture.Scene.InjectGameObject(view.gameObject);
        view.SetCheat(cheat);
        enter?.Invoke(cheat);
        if (button == null)
        {
            view.Apply();
        }
        else
        {
            cheat.argumentDictionary.Values.OfType<CheatArgumentButton>().Single(b => b.Key == button).Callback();
        }
        Object.Destroy(view.gameObject);
    }

    /// <summary>MainScene loaded as the start does (what the previous scene logged as it went is not this test's).</summary>
    private void Load(float seconds)
    {
        GameFixture.Load("MainScene", seconds);
        _errors.Clear();
    }

    /// <summary>The quest cheat: the story played up to the given quest, MainScene loaded again (the next quest runs).</summary>
    private void JumpPastQuest(int questId)
    {
        Cheat<CheatQuest>(null, c => CheatArgumentHelper.SetIntArgument(c, "QuestIdSet", questId));
        GameFixture.RunSeconds(5f);
        // At level 2 (the quests ask for none) no more booster claims or community news come up over the cafe; those that the
        // jump's level queued are closed, as the player would (what they log is not the cafe's).
        GameFixture.Resolve<MockScoreManager>().SetLevelCheat(2);
        Load(5f);
        var popups = GameFixture.Resolve<PopupManager>();
        for (int i = 0; i < 8; i++)
        {
            if (popups.CurrentPopup != null)
            {
                popups.Hide(popups.CurrentPopup);
            }
            GameFixture.RunSeconds(0.5f);
        }
        _errors.Clear();
    }

    /// <summary>
    /// The running quest's task paid with its stars: the tasks popup opened from the HUD, the task tapped (the next area's
    /// art is downloaded at the first tap, under a popup that is closed, and the task tapped again).
    /// </summary>
    private static ActiveQuest DoTask()
    {
        var quests = GameFixture.Resolve<ExtendedQuestManager>();
        ActiveQuest quest = quests.GetActiveQuests(q => q.IsRunning()).First();
        var inventory = GameFixture.Resolve<InventoryManager>();
        int stars = inventory.GetValue(ExchangeType.SCORE, ScoreType.STAR);
        inventory.Process(new ExchangeData(ExchangeType.SCORE, (int)ScoreType.STAR, quests.GetActiveTask(quest).TaskInfo.Price.Value - stars), 200004);
        var popups = GameFixture.Resolve<PopupManager>();
        for (int i = 0; i < 2 && !quest.IsCompleted(); i++)
        {
            if (popups.CurrentPopup != null)
            {
                popups.Hide(popups.CurrentPopup);
                GameFixture.RunSeconds(1f);
            }
            GameFixture.Input("tap TasksButton");
            GameFixture.RunSeconds(3f);
            GameFixture.Input("tap TaskButton");
            GameFixture.RunSeconds(3f);
        }
        return quest;
    }

    /// <summary>The look of the item that is shown and takes taps (Base, Stage1, Skin2, ...): the ones whose collider is on.</summary>
    private static string ShownLook(string item)
    {
        return string.Join(",", Object.FindObjectsOfType<MapItemBase>().Where(i => i.name == item)
            .SelectMany(i => i.GetComponentsInChildren<BoxCollider>()).Where(c => c.name == "Collider")
            .Select(c => c.transform.parent.parent.name).Distinct());
    }

    [Fact]
    public void CustomersComeSitAreServedAndLeaveGroupAfterGroup_AForcedSpawnComesAtOnce()
    {
        // With the first episode done the cafe's table takes customers, served the dish that it unlocked.
        JumpPastQuest(3);
        Cheat<CheatCustomer>("Destroy All Customers");
        GameFixture.RunSeconds(0.1f);
        Cheat<CheatCustomer>("Force Spawn CustomerGroup");
        var forced = Object.FindObjectsOfType<CustomerAI>().Select(c => c.name).ToList();
        Assert.NotEmpty(forced);

        var foods = GameFixture.Resolve<FoodManager>().GetFoods().Select(f => f.Thumbnail.SpriteName).ToList();
        var served = new HashSet<string>();
        var seen = new HashSet<string>();
        for (int i = 0; i < 300 && !(forced.All(served.Contains) && served.Except(forced).Any() && served.All(n => Find(n) == null)); i++)
        {
            GameFixture.RunSeconds(1f);
            foreach (CustomerAI customer in Object.FindObjectsOfType<CustomerAI>())
            {
                seen.Add(customer.name);
                if (customer.IsSitting() && customer.HasDish())
                {
                    served.Add(customer.name);
                }
            }
            foreach (ItemDishLocator dish in Object.FindObjectsOfType<ItemDishLocator>().Where(d => d.IsReserved()))
            {
                Assert.Contains(dish.GetComponent<SpriteRenderer>().sprite.name, foods);
            }
        }
        // The forced group and the one after it sat, each had a dish and went.
        Assert.Superset(new HashSet<string>(forced), served);
        Assert.True(served.Except(forced).Any(), string.Join(",", seen));
        Assert.All(served, n => Assert.Null(Find(n)));
        AssertNoError();
    }

    [Fact]
    public void MegRunsHerIdles_HerSpawnIdleSaysHello()
    {
        Load(1.5f);
        var meg = Find("Meg").GetComponent<CutsceneAI>();
        string hello = GameFixture.Resolve<LocalizationManager>().GetLocalizedString("speech.meg.spawn");
        Assert.Equal(hello, Find("Meg(Clone) SpeechBalloon/Text").GetComponent<UnityEngine.UI.Text>().text);
        GameFixture.RunSeconds(10f);
        // After it, one idle cutscene follows another (the wave, the wait).
        var history = (List<IdleData>)typeof(CutsceneAI).GetField("IdleHistory", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(meg);
        Assert.True(history.Count >= 2);
        Assert.Subset(new HashSet<string> { "MegIdleWave", "MegIdleWait" }, new HashSet<string>(history.Select(h => h.CutsceneName)));
        AssertNoError();
    }

    [Fact]
    public void TappedItemsBounceAndTellTheirTap_EmptyGroundTellsNothing()
    {
        Load(5f);
        var taps = new List<string>();
        GameFixture.Resolve<ItemInteractionManager>().interactionSignal += d => taps.Add(d.itemRegister.mainController.ItemTemplateName);
        foreach (string item in new[] { "Counter", "Table" })
        {
            Transform look = Object.FindObjectsOfType<MapItemBase>().Single(i => i.name == item).GetComponentInChildren<SpriteItemVisual>().transform;
            float y = look.position.y;
            GameFixture.Input("tap " + item);
            GameFixture.RunSeconds(0.05f);
            Assert.True(look.position.y > y);
            GameFixture.RunSeconds(0.5f);
            Assert.Equal(y, look.position.y, 3);
        }
        GameFixture.Input("tap 540 1800");
        Assert.Equal(new[] { "Counter", "Table" }, taps);
        AssertNoError();
    }

    [Fact]
    public void TaskAfterSceneTalksWalksRepairsAndOffersSkins_TheChosenSkinStays()
    {
        JumpPastQuest(3);
        Assert.Equal("Base", ShownLook("Bench"));
        ActiveQuest quest = DoTask();

        // The dialog's lines, each until a tap.
        var localization = GameFixture.Resolve<LocalizationManager>();
        var lines = new List<string>();
        for (int i = 0; i < 10 && Find("DialogWindow(Clone)/Speech/text") != null; i++)
        {
            string line = Find("DialogWindow(Clone)/Speech/text").GetComponent<TMPro.TMP_Text>().text;
            if (lines.LastOrDefault() != line)
            {
                lines.Add(line);
            }
            GameFixture.Input("tap NextButton");
            GameFixture.RunSeconds(0.7f);
        }
        Assert.Equal(new[] { "dialog_31", "dialog_32" }.Select(k => localization.GetLocalizedString(k, "PlayerName", "", "PetName", "")), lines);

        // Meg walks to the bench, it is repaired, and its three skins are offered; the player takes the second.
        for (int i = 0; i < 30 && Object.FindObjectOfType<SkinSelectionUIController>() == null; i++)
        {
            GameFixture.RunSeconds(1f);
        }
        Assert.True(Vector3.Distance(Find("Meg").transform.position, Find("CutsceneLocators/Bench").transform.position) < 0.5f);
        Assert.Equal(3, Object.FindObjectOfType<SkinSelectionUIController>().skinItemControllerList.Count);
        // The first skin shows (its appear clip fades it in).
        GameFixture.RunSeconds(1f);
        Assert.Equal(("Skin1", 1f), (ShownLook("Bench"), Find("Bench/Visual/Skin/Skin1").GetComponentInChildren<SpriteRenderer>().color.a));
        GameFixture.Input("tap SkinSelectionSkinItemUIController2/baseButton");
        GameFixture.RunSeconds(1f);
        GameFixture.Input("tap confirmButton");
        GameFixture.RunSeconds(3f);
        Assert.Null(Object.FindObjectOfType<SkinSelectionUIController>());
        Assert.Equal(1, GameFixture.Resolve<SkinInfoManager>().GetSelectedSkin(201));
        Assert.True(quest.IsCompleted());
        Assert.Equal("Skin2", ShownLook("Bench"));
        AssertNoError();

        Load(5f);
        Assert.Equal("Skin2", ShownLook("Bench"));

        // Held, the bench offers its skins again: the third, bought with the player's coins, shows at once and stays.
        var inventory = GameFixture.Resolve<InventoryManager>();
        inventory.Process(new ExchangeData(ExchangeType.SCORE, (int)ScoreType.COIN, 200), 200004);
        int coins = inventory.GetValue(ExchangeType.SCORE, ScoreType.COIN);
        GameFixture.Input("hold Garden/Bench 1");
        GameFixture.RunSeconds(1f);
        GameFixture.Input("tap SkinSelectionSkinItemUIController3/baseButton");
        GameFixture.RunSeconds(1f);
        GameFixture.Input("tap confirmButton");
        GameFixture.RunSeconds(3f);
        Assert.Equal(("Skin3", coins - 200), (ShownLook("Bench"), inventory.GetValue(ExchangeType.SCORE, ScoreType.COIN)));
        AssertNoError();
        Load(5f);
        Assert.Equal("Skin3", ShownLook("Bench"));
    }

    /// <summary>
    /// Task 501's after-scene, past level 2 where cutscenes can be skipped: the skip button takes the dialog first, then the
    /// rest of the scene up to the fountain's skin choice; confirmed, the scene ends with the fountain's skin shown and the
    /// task's coins paid; a restart keeps the skin.
    /// </summary>
    [Fact]
    public void TaskAfterSceneWithADialogIsSkipped_ItsRepairAndRewardAreKeptAcrossARestart()
    {
        JumpPastQuest(4);
        Assert.Equal("Base", ShownLook("Fountain"));
        GameFixture.Resolve<MockScoreManager>().SetLevelCheat(3);
        // (Level 3 brings the community news, closed as the player would.)
        GameFixture.RunSeconds(1f);
        var popups = GameFixture.Resolve<PopupManager>();
        while (popups.CurrentPopup != null)
        {
            popups.Hide(popups.CurrentPopup);
            GameFixture.RunSeconds(0.5f);
        }
        var inventory = GameFixture.Resolve<InventoryManager>();
        int coins = inventory.GetValue(ExchangeType.SCORE, ScoreType.COIN);
        ActiveQuest quest = DoTask();
        Assert.True(quest.IsCompleted());
        var cutscenes = GameFixture.Resolve<CutsceneManager>();
        Assert.Equal("Task501Post", cutscenes.currentCutscene.CutsceneName);
        Assert.NotNull(Find("DialogWindow(Clone)/Speech/text"));
        GameFixture.Input("tap CutsceneSkipButton");
        GameFixture.RunSeconds(0.6f);
        Assert.Null(Find("DialogWindow(Clone)/Speech/text"));
        GameFixture.Input("tap CutsceneSkipButton");
        // The skin choice is not skipped: the player confirms it. Nor is collecting the earnings: it plays and pays, then
        // the scene ends.
        GameFixture.RunSeconds(1f);
        Assert.NotNull(Object.FindObjectOfType<SkinSelectionUIController>());
        GameFixture.Input("tap confirmButton");
        GameFixture.RunSeconds(3f);
        Assert.False(cutscenes.IsAnyCutsceneRunning());
        Assert.Equal("Skin1", ShownLook("Fountain"));
        Assert.Equal(coins + quest.ActiveTaskList.Single().TaskInfo.Rewards.Single().Value, inventory.GetValue(ExchangeType.SCORE, ScoreType.COIN));
        AssertNoError();

        Load(5f);
        Assert.Equal("Skin1", ShownLook("Fountain"));
    }
}
