using System.Linq;
using com.calnero.core.objective;
using com.calnero.managers.exchangeManager;
using com.calnero.managers.inventoryManager;
using com.calnero.quests;
using com.calnero.requirements;
using Xunit;

/// <summary>
/// The cafe's story: quests started by MainSceneLoader once a level is won, their tasks paid
/// for with stars by tapping them in the tasks popup (HUD TasksButton, TaskItem's button).
/// </summary>
public class QuestTests : System.IDisposable
{
    private readonly ExtendedQuestManager _quests;
    private readonly InventoryManager _inventory;

    public QuestTests()
    {
        GameFixture.Load("MainScene");
        _level = GameFixture.Resolve<MockScoreManager>().GetLevel();
        GameFixture.Resolve<MockScoreManager>().SetLevelCheat(2);
        RestartStory();
        GameFixture.Load("MainScene");
        _quests = GameFixture.Resolve<ExtendedQuestManager>();
        _inventory = GameFixture.Resolve<InventoryManager>();
        Assert.True(_quests.IsReady());
    }

    private readonly int _level;

    /// <summary>
    /// The story back at its first quest, whatever was played, as the cheat menu's quest jump starts
    /// it: every reached quest taken back, so the next check starts those whose requirements are met.
    /// </summary>
    private static void RestartStory()
    {
        var questManager = GameFixture.Resolve<QuestManager>();
        foreach (ActiveQuest reached in questManager.activeQuestCollection.ActiveQuestList.ToList())
        {
            questManager.DeactivateQuest(reached.Id);
        }
        // As a start with no finished quest works it out.
        GameFixture.Resolve<ExtendedQuestManager>().EpisodeCompletePercentage = 0;
    }

    /// <summary>The tests that follow in this process find the story and the level as they were.</summary>
    public void Dispose()
    {
        RestartStory();
        GameFixture.Resolve<ExtendedQuestManager>().ActivateNextQuest();
        GameFixture.Resolve<MockScoreManager>().SetLevelCheat(_level);
    }

    private int Stars => _inventory.GetValue(ExchangeType.SCORE, ScoreType.STAR);

    private int Coins => _inventory.GetValue(ExchangeType.SCORE, ScoreType.COIN);

    private void SetStars(int value)
    {
        _inventory.Process(new ExchangeData(ExchangeType.SCORE, (int)ScoreType.STAR, value - Stars), 200004);
    }

    /// <summary>The running quest (quest 1 for a new player).</summary>
    private ActiveQuest RunningQuest()
    {
        ActiveQuest quest = _quests.GetActiveQuests(q => q.IsRunning()).FirstOrDefault();
        Assert.NotNull(quest);
        return quest;
    }

    /// <summary>The player opens the tasks popup from the HUD and taps the task's button.</summary>
    private void TapTask()
    {
        // Whatever else came up meanwhile (a queued popup) is closed first, as the player would.
        var popups = GameFixture.Resolve<PopupManager>();
        for (int i = 0; i < 5 && popups.CurrentPopup != null; i++)
        {
            popups.Hide(popups.CurrentPopup);
            GameFixture.RunSeconds(0.5f);
        }
        OpenTasks();
        GameFixture.Input("tap TaskButton");
        GameFixture.RunSeconds(5f);
    }

    /// <summary>The player opens the tasks popup from the HUD.</summary>
    private static void OpenTasks()
    {
        GameFixture.Input("tap TasksButton");
        GameFixture.RunSeconds(3f);
        // An episode gift that the bar reached comes up first: the player opens it, closes it and opens the tasks again.
        if (OpenAndCloseGift())
        {
            GameFixture.Input("tap TasksButton");
            GameFixture.RunSeconds(3f);
        }
        Assert.True(GameFixture.Resolve<PopupManager>().IsOpen<TasksPopup>());
    }

    /// <summary>When the episode bar's gift popup is up: a tap opens the gift, the next closes it (paying its rewards).</summary>
    private static bool OpenAndCloseGift()
    {
        if (!GameFixture.Resolve<PopupManager>().IsOpen<TaskProgressRewardPopup>())
        {
            return false;
        }
        GameFixture.Input("tap TaskProgressRewardPopup");
        GameFixture.RunSeconds(1.5f);
        GameFixture.Input("tap TaskProgressRewardPopup");
        GameFixture.RunSeconds(2f);
        Assert.False(GameFixture.Resolve<PopupManager>().IsOpen<TaskProgressRewardPopup>());
        return true;
    }

    private static string Text(string name) => UnityEngine.Object.FindObjectsOfType<TMPro.TextMeshProUGUI>().Last(t => t.name == name).text;

    /// <summary>The timed task (quest 2's) started with its stars: its popup opens with the countdown running.</summary>
    private ActiveTask StartTheTimedTask()
    {
        SetStars(CurrentTask(RunningQuest()).TaskInfo.Price.Value);
        TapTask();
        ActiveTask task = CurrentTask(RunningQuest());
        Assert.Equal(TaskType.STAY_X_MINUTE, (TaskType)task.TaskInfo.Type);
        SetStars(task.TaskInfo.Price.Value);
        TapTask();
        Assert.Equal(TaskState.Countdown, task.State);
        Assert.True(GameFixture.Resolve<PopupManager>().IsOpen<TimedTaskPopup>());
        return task;
    }

    private ActiveTask CurrentTask(ActiveQuest quest) => _quests.GetActiveTask(quest);

    [Fact]
    public void SpendingStarsOnTasks_PaysOutAndStartsTheNextQuest_ATimedOneWaitsItsMinutes()
    {
        // A new player's first quest: one task that costs stars and pays coins.
        ActiveQuest quest = RunningQuest();
        ActiveTask task = CurrentTask(quest);
        Assert.Equal(TaskType.SPEND_STARS, (TaskType)task.TaskInfo.Type);
        int price = task.TaskInfo.Price.Value;
        int reward = task.TaskInfo.Rewards.Where(r => r.Type == ExchangeType.SCORE && r.SubType == (int)ScoreType.COIN).Sum(r => r.Value);
        Assert.True(price > 0 && reward > 0);
        int coins = Coins;

        // One star short: nothing is spent or done, the no-star popup opens instead.
        SetStars(price - 1);
        TapTask();
        var popups = GameFixture.Resolve<PopupManager>();
        Assert.True(popups.IsOpen<NoStarPopup>());
        popups.Hide<NoStarPopup>();
        GameFixture.RunSeconds(1f);
        Assert.Equal(price - 1, Stars);
        Assert.False(task.IsCompleted());
        Assert.True(quest.IsRunning());

        SetStars(price + 1);
        TapTask();

        Assert.Equal(1, Stars);
        Assert.True(task.IsCompleted());
        Assert.True(quest.IsCompleted());
        ActiveQuest next = RunningQuest();
        Assert.Contains(quest.Id, next.questInfo.RequiredQuests);

        // The reward was committed at the tap and given by the task's after-scene (CollectEarning).
        Assert.Equal(coins + reward, Coins);

        // The next one is timed: its stars start a timer, and once it has run out it is done free.
        task = CurrentTask(next);
        Assert.Equal(TaskType.STAY_X_MINUTE, (TaskType)task.TaskInfo.Type);
        int minutes = int.Parse(task.TaskInfo.GetParameter(PayXStarWaitYMinute.YParameterName));
        SetStars(task.TaskInfo.Price.Value);
        TapTask();
        Assert.Equal(0, Stars);
        Assert.Equal(TaskState.Countdown, task.State);
        Assert.True(popups.IsOpen<TimedTaskPopup>());
        popups.Hide<TimedTaskPopup>();
        GameFixture.RunSeconds(1f);
        try
        {
            FluxCore.Adaptors.Timestamp.SetServerTime(System.DateTimeOffset.UtcNow.ToUnixTimeSeconds() + 60 * minutes + 1);
            GameFixture.RunSeconds(1f);
            TapTask();
        }
        finally
        {
            FluxCore.Adaptors.Timestamp.SetServerTime(System.DateTimeOffset.UtcNow.ToUnixTimeSeconds());
        }
        Assert.Equal(0, Stars);
        Assert.True(task.IsCompleted());
        Assert.True(next.IsCompleted());

        // The third quest's tasks one after the other (its item's art is downloaded at the first tap, under a popup that
        // the next tap closes): the last pays a booster, given by its after-scene.
        ActiveQuest third = RunningQuest();
        int boosters = _inventory.GetValue(ExchangeType.BOOSTER, 3);
        for (int i = 0; i < 3 && !third.IsCompleted(); i++)
        {
            SetStars(CurrentTask(third).TaskInfo.Price.Value);
            TapTask();
        }
        Assert.True(third.IsCompleted());
        Assert.Equal(boosters + 1, _inventory.GetValue(ExchangeType.BOOSTER, 3));
        // Then it unlocks the cafe's first dish (that customers are served) in the tasks popup's cookbook, which closes once
        // the dish is shown.
        Assert.True(GameFixture.Resolve<PopupManager>().IsOpen<TasksPopup>());
        GameFixture.RunSeconds(5f);
        Assert.True(GameFixture.Resolve<FoodManager>().IsUnlocked(1));
        Assert.False(GameFixture.Resolve<CutsceneManager>().IsAnyCutsceneRunning());
    }

    [Fact]
    public void AQuestStartsOnlyAfterTheQuestsItRequiresAndAtItsLevel()
    {
        var requirements = GameFixture.Resolve<IRequirementController>();
        var manager = GameFixture.Resolve<QuestManager>();
        ActiveQuest running = RunningQuest();
        int level = GameFixture.Resolve<MockScoreManager>().GetLevel();
        var after = new Quest { Id = 9001, RequiredQuests = { running.Id } };
        var atLevel = new Quest { Id = 9002, RequiredLevel = level + 1 };

        Assert.False(requirements.IsRequirementMet(after));
        Assert.False(requirements.IsRequirementMet(atLevel));
        Assert.True(requirements.IsRequirementMet(new Quest { Id = 9003, RequiredLevel = level }));
        Assert.False(manager.CheckForNewAvailableQuests());

        // Done (completed, or accepted) lets it start; taken back (deleted) does not.
        QuestStateType state = running.QuestState;
        try
        {
            running.QuestState = QuestStateType.Completed;
            Assert.True(requirements.IsRequirementMet(after));
            running.QuestState = QuestStateType.EndedCompletely;
            Assert.True(requirements.IsRequirementMet(after));
            running.QuestState = QuestStateType.Deleted;
            Assert.False(requirements.IsRequirementMet(after));
        }
        finally
        {
            running.QuestState = state;
        }
    }
    /// <summary>The errors and exceptions that the game logs while the action runs.</summary>
    private static System.Collections.Generic.List<string> Errors(System.Action action)
    {
        var errors = new System.Collections.Generic.List<string>();
        UnityEngine.Application.LogCallback onLog = (message, trace, type) =>
        {
            if (type == UnityEngine.LogType.Error || type == UnityEngine.LogType.Exception)
            {
                errors.Add(message);
            }
        };
        UnityEngine.Application.logMessageReceived += onLog;
        try
        {
            action();
        }
        finally
        {
            UnityEngine.Application.logMessageReceived -= onLog;
        }
        return errors;
    }

    [Fact]
    public void BackFromAWonLevel_ATasksAfterSceneRunsWithNoErrorAndPaysTheLiveHud()
    {
        var popups = GameFixture.Resolve<PopupManager>();
        // Level 5: no tutorial holds the auto-player's moves. Lives to play it.
        GameFixture.Resolve<MockScoreManager>().SetLevelCheat(5);
        var lives = GameFixture.Resolve<LifeManager>();
        lives.GainLife(lives.GetMaxGainAmount(), 0);
        for (int i = 0; i < 10 && popups.CurrentPopup != null; i++)
        {
            popups.Hide(popups.CurrentPopup);
            GameFixture.RunSeconds(1f);
        }
        GameFixture.Input("tap PlayButton");
        GameFixture.RunSeconds(1f);
        GameFixture.Input("tap LevelEnterPopup/PlayButton");
        GameFixture.RunSeconds(5f);
        Assert.Equal("Match3Scene", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        // The aggressive auto-player ends the level as won once it is about to run out of moves.
        GameFixture.Input("tap AggressiveButton");
        for (int i = 0; i < 120 && !popups.IsOpen<LevelSuccessPopup>(); i++)
        {
            GameFixture.RunSeconds(1f);
        }
        for (int i = 0; i < 4 && UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Match3Scene"; i++)
        {
            GameFixture.Input("tap LevelSuccessPopup");
            GameFixture.RunSeconds(5f);
        }
        Assert.Equal("MainScene", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        // What the win opened at MainScene's start (boosters unlocked, news) is closed first.
        for (int i = 0; i < 10 && popups.CurrentPopup != null; i++)
        {
            popups.Hide(popups.CurrentPopup);
            GameFixture.RunSeconds(1f);
        }

        ActiveQuest quest = RunningQuest();
        ActiveTask task = CurrentTask(quest);
        int coins = Coins + task.TaskInfo.Rewards.Where(r => r.Type == ExchangeType.SCORE && r.SubType == (int)ScoreType.COIN).Sum(r => r.Value);
        SetStars(task.TaskInfo.Price.Value);
        Assert.Empty(Errors(() =>
        {
            TapTask();
            GameFixture.RunSeconds(2f);
        }));
        Assert.True(task.IsCompleted());
        Assert.Equal(coins, Coins);
        Assert.Equal(coins.ToString(), UnityEngine.Object.FindObjectOfType<Hud>().GetComponentsInChildren<ScoreText>(true).First(t => t.name == "Coin")
            .GetComponentInChildren<TMPro.TextMeshProUGUI>(true).text);
    }

    [Fact]
    public void TheEpisodeBarShowsItsPercentAndPaysItsQuarterAndThreeQuarterGiftsOnceEach()
    {
        // Episode 1: quest 1 takes it to 30% (past its quarter gift), the timed quest 2 to 80% (past its three-quarter gift).
        var popups = GameFixture.Resolve<PopupManager>();
        EpisodeData episode = _quests.GetEpisodeByNo(_quests.ActiveEpisodeNo);
        ExchangeData quarter = episode.quarterRewards.Single(), threeQuarters = episode.thirdQuarterRewards.Single();
        Assert.Equal(ScoreType.COIN, (ScoreType)quarter.SubType);
        int boosters = _inventory.GetValue(threeQuarters.Type, threeQuarters.SubType);
        ActiveTask task = CurrentTask(RunningQuest());
        int coins = Coins + task.TaskInfo.Rewards.Sum(r => r.Value);
        SetStars(task.TaskInfo.Price.Value);
        TapTask();
        Assert.Equal(30, _quests.EpisodeCompletePercentage);

        // The bar moves from 0 to 30% as the finished quest is taken: the quarter gift comes up and pays once.
        GameFixture.Input("tap TasksButton");
        GameFixture.RunSeconds(3f);
        Assert.True(OpenAndCloseGift());
        Assert.Equal(coins + quarter.Value, Coins);
        GameFixture.Input("tap TasksButton");
        GameFixture.RunSeconds(3f);
        Assert.True(popups.IsOpen<TasksPopup>());
        Assert.Equal("%30", Text("SliderValueText"));
        popups.Hide<TasksPopup>();
        GameFixture.RunSeconds(1f);

        task = CurrentTask(RunningQuest());
        SetStars(task.TaskInfo.Price.Value);
        TapTask();
        popups.Hide<TimedTaskPopup>();
        GameFixture.RunSeconds(1f);
        try
        {
            FluxCore.Adaptors.Timestamp.SetServerTime(System.DateTimeOffset.UtcNow.ToUnixTimeSeconds() + 60 * 60);
            GameFixture.RunSeconds(1f);
            TapTask();
        }
        finally
        {
            FluxCore.Adaptors.Timestamp.SetServerTime(System.DateTimeOffset.UtcNow.ToUnixTimeSeconds());
        }
        Assert.True(task.IsCompleted());
        GameFixture.Input("tap TasksButton");
        GameFixture.RunSeconds(3f);
        Assert.True(OpenAndCloseGift());
        Assert.Equal(boosters + threeQuarters.Value, _inventory.GetValue(threeQuarters.Type, threeQuarters.SubType));
        GameFixture.Input("tap TasksButton");
        GameFixture.RunSeconds(3f);
        Assert.True(popups.IsOpen<TasksPopup>());
        Assert.Equal("%80", Text("SliderValueText"));
        Assert.Equal(boosters + threeQuarters.Value, _inventory.GetValue(threeQuarters.Type, threeQuarters.SubType));
        popups.Hide<TasksPopup>();
        GameFixture.RunSeconds(1f);
    }

    [Fact]
    public void TheTimedTasksPopupCountsDownShowsItsPriceAndSendsAPlayerShortOfCoinsToTheBank()
    {
        var popups = GameFixture.Resolve<PopupManager>();
        ActiveTask task = StartTheTimedTask();
        string left = Text("TimeLeft");
        GameFixture.RunSeconds(2f);
        Assert.NotEqual(left, Text("TimeLeft"));
        Assert.EndsWith("seconds", Text("TimeLeft"));
        Assert.Equal("2000", Text("PriceText"));

        // Finishing now costs 2000 coins: one short, the bank opens and the task goes on.
        int coins = Coins;
        _inventory.Process(new ExchangeData(ExchangeType.SCORE, (int)ScoreType.COIN, 1999 - coins), 200004);
        try
        {
            GameFixture.Input("tap FinishNowButton");
            GameFixture.RunSeconds(1f);
            Assert.True(popups.IsOpen<BankPopup>());
            Assert.Equal(TaskState.Countdown, task.State);
        }
        finally
        {
            _inventory.Process(new ExchangeData(ExchangeType.SCORE, (int)ScoreType.COIN, coins - Coins), 200004);
            popups.Hide<BankPopup>();
            popups.Hide<TimedTaskPopup>();
            GameFixture.RunSeconds(1f);
        }
    }

    [Fact]
    public void TheSkipButtonSkipsATasksAfterSceneWhoseRewardIsStillPaid()
    {
        // Cutscenes can be skipped past level 2.
        GameFixture.Resolve<MockScoreManager>().SetLevelCheat(3);
        var cutscenes = GameFixture.Resolve<CutsceneManager>();
        ActiveTask task = CurrentTask(RunningQuest());
        int coins = Coins + task.TaskInfo.Rewards.Sum(r => r.Value);
        SetStars(task.TaskInfo.Price.Value);
        GameFixture.Input("tap TasksButton");
        GameFixture.RunSeconds(3f);
        GameFixture.Input("tap TaskButton");
        // The after-scene starts once the spent stars have flown; the skip button shows with it.
        for (int i = 0; i < 50 && !cutscenes.IsAnyCutsceneRunning(); i++)
        {
            GameFixture.RunSeconds(0.1f);
        }
        Cutscene cutscene = cutscenes.currentCutscene;
        Assert.Equal("Task101Post", cutscene.CutsceneName);
        Assert.False(cutscene.commandList[0].IsCompleted);
        GameFixture.RunSeconds(0.1f);
        GameFixture.Input("tap CutsceneSkipButton");

        Assert.True(cutscene.commandList[0].IsCompleted);

        // Collecting the earnings is not skipped: it plays and pays, then the cutscene ends and the button goes.
        GameFixture.RunSeconds(3f);
        Assert.Equal(Cutscene.State.Completed, cutscene.CurrentState);
        Assert.Equal(coins, Coins);
        Assert.False(cutscenes.cutsceneSkipButton.gameObject.activeSelf);
    }

    [Fact]
    public void TheAssetTabListsTheContactsMetWithTheirBiosAndTheCookbooksDishesWithTheirTips()
    {
        // The first task's after-scene meets Ben; the first dish is unlocked (as task 302's after-scene does).
        SetStars(CurrentTask(RunningQuest()).TaskInfo.Price.Value);
        TapTask();
        var foods = GameFixture.Resolve<FoodManager>();
        if (!foods.IsUnlocked(1))
        {
            foods.AddTaskUnlockedFood(1, true);
        }
        OpenTasks();
        GameFixture.Input("tap AssetTabButton");
        GameFixture.RunSeconds(1f);

        // The unlockable characters are listed; only the met one shows its name, and its bio opens and closes.
        Assert.Equal(3, UnityEngine.Object.FindObjectsOfType<ContactItem>().Length);
        Assert.Equal(new[] { "Ben" }, UnityEngine.Object.FindObjectsOfType<ContactItem>().Select(c => c.GetComponentInChildren<TMPro.TextMeshProUGUI>()?.text).Where(t => t != null));
        GameFixture.Input("tap Ben");
        GameFixture.RunSeconds(1f);
        Assert.Equal("Carpenter", Text("CharacterJobKey"));
        GameFixture.Input("tap BackButton");
        GameFixture.RunSeconds(1f);
        Assert.Null(UnityEngine.Object.FindObjectOfType<ContactBio>());

        // The cookbook lists the dishes, the unlocked one with its name shown; its tip opens.
        GameFixture.Input("tap CookbookButton");
        GameFixture.RunSeconds(1f);
        CookbookItem[] dishes = UnityEngine.Object.FindObjectsOfType<CookbookItem>();
        Assert.Equal(3, dishes.Length);
        Assert.Equal(new[] { "Coffee" }, dishes.Where(d => d.Unlocked).Select(d => d.GetComponentInChildren<TMPro.TextMeshProUGUI>().text));
        GameFixture.Input("tap Coffee");
        GameFixture.RunSeconds(1f);
        Assert.Single(UnityEngine.Object.FindObjectsOfType<CookbookTipItem>());
        GameFixture.Resolve<PopupManager>().Hide<TasksPopup>();
        GameFixture.RunSeconds(1f);
    }

    [Fact]
    public void TheEpisodesEndShowsItsRewardWhichATapCloses_ThenTheNextQuestsTasksOpen()
    {
        // Quests 1 and 2 done, as the cheat menu's quest jump takes them: the episode's last quest runs.
        for (int i = 0; i < 2; i++)
        {
            _quests.AcceptQuest(RunningQuest());
            _quests.ActivateNextQuest();
        }
        ActiveQuest last = RunningQuest();
        for (int i = 0; i < 3 && !last.IsCompleted(); i++)
        {
            SetStars(CurrentTask(last).TaskInfo.Price.Value);
            TapTask();
        }
        Assert.True(last.IsCompleted());
        var popups = GameFixture.Resolve<PopupManager>();
        int coins = Coins;
        for (int i = 0; i < 20 && !popups.IsOpen<EpisodeCompletePopup>(); i++)
        {
            GameFixture.RunSeconds(1f);
        }
        Assert.Equal("Area complete!", Text("completeTextLocalizedLabelUI"));

        // A tap, once it has come in, closes it and its reward flies in.
        GameFixture.RunSeconds(1f);
        GameFixture.Input("tap EpisodeCompletePopup");
        GameFixture.RunSeconds(2f);
        Assert.False(popups.IsOpen<EpisodeCompletePopup>());
        Assert.Equal(coins + 300, Coins);
        GameFixture.Input("tap TasksButton");
        GameFixture.RunSeconds(3f);
        Assert.True(popups.IsOpen<TasksPopup>());
        Assert.Equal("Day 2: The garden", Text("DayText"));
        popups.Hide<TasksPopup>();
        GameFixture.RunSeconds(1f);
    }
}
