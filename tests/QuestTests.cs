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
        GameFixture.Input("tap TasksButton");
        GameFixture.RunSeconds(3f);
        Assert.True(GameFixture.Resolve<PopupManager>().IsOpen<TasksPopup>());
        GameFixture.Input("tap TaskButton");
        GameFixture.RunSeconds(5f);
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
        // Then it unlocks the cafe's first dish (that customers are served) in the tasks popup, once the player closes it.
        Assert.True(GameFixture.Resolve<PopupManager>().IsOpen<TasksPopup>());
        GameFixture.Input("tap CloseButton");
        GameFixture.RunSeconds(2f);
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
}
