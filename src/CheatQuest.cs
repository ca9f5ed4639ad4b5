/*
 * Moves the story to a chosen quest and reloads the main scene. Prepare offers a typed quest id
 * remembered in PlayerPrefs, IncludeQuest and AutoPlay flags, a Start button and one button per
 * episode's last quest, grouped under area headers. JumpToQuest deactivates all active quests and
 * sets the level to 2. It then activates and accepts quests one pass at a time, raising the level
 * by each accepted quest's task prices, until the target quest is active.
 */
using System.Linq;
using com.calnero.core.objective;
using com.calnero.quests;
using System.Collections.Generic;
using com.calnero.managers.cheatManager;
using UnityEngine;
using Zenject;

public class CheatQuest : BaseCheat
{
    [Inject] private PopupManager _popupManager;
    [Inject] private LoadingManager _loadingManager;
    [Inject] private QuestManager _questManager;
    [Inject] private ExtendedQuestManager _extendedQuestManager;
    [Inject] private com.calnero.localization.LocalizationManager _localizationManager;
    [Inject] private CutsceneManager _cutsceneManager;
    [Inject] private MockScoreManager _scoreManager;

    public override void Prepare()
    {
        // CheatQuestKey holds the last id applied through ApplyCheat, or 0 if none was ever saved.
        int activeQuestId = PlayerPrefs.GetInt("CheatQuestKey");
        CheatArgumentHelper.SetIntArgument(this, "QuestIdSet", activeQuestId);

        CheatArgumentHelper.SetBoolArgument(this, "IncludeQuest", false);
        CheatArgumentHelper.SetBoolArgument(this, "AutoPlay", false);

        CheatArgumentHelper.SetButtonArgument(this, "Start", () =>
        {
            JumpToQuest(29);
        });

        // A header is added only when areaNo changes between consecutive episodes, so the grouping
        // follows the enumeration order of EpisodeLastQuest. Episodes of area 0 get no header.
        int area = 0;
        foreach (var questIdInfo in _extendedQuestManager.StoryQuests.EpisodeLastQuest)
        {
            EpisodeData episode = _extendedQuestManager.GetEpisodeByNo(questIdInfo.Key);
            string episodeName = _localizationManager.GetLocalizedString(episode.name);

            if(episode.areaNo != area)
            {
                CheatArgumentHelper.SetInfo(this, "Area " + episode.areaNo, string.Empty);
                area = episode.areaNo;
            }

            // Each foreach pass has its own questIdInfo, so a button labelled like "End Of
            // <episode> Id:<id>" jumps to that episode's last quest id.
            CheatArgumentHelper.SetButtonArgument(this, "End Of " + episodeName + " Id:" + questIdInfo.Value, () =>
            {
                JumpToQuest(questIdInfo.Value);
            });
        }
    }

    public override void ApplyCheat()
    {
        int? questId = CheatArgumentHelper.GetIntArgument(this, "QuestIdSet");
        if (questId.HasValue)
        {
            PlayerPrefs.SetInt("CheatQuestKey", questId.Value);
            PlayerPrefs.Save();
            JumpToQuest(questId.Value);
        }
    }

    private void JumpToQuest(int questId)
    {
        // Error output from TaskIntroduceArea is muted during the bulk activation and turned back
        // on near the end. An id not found in QuestList returns below with it still muted and the
        // cheat popup still open.
        TaskIntroduceArea.PrintErrors = false;

        Quest quest = _questManager.questCollection.QuestList.Find((Quest q) => q.Id == questId);
        if (quest == null)
        {
            return;

        }
        AutoPlayer.RunAfterSceneLoad = CheatArgumentHelper.GetBoolArgument(this, "AutoPlay").Value;

        List<ActiveQuest> activeQuests = _questManager.activeQuestCollection.GetActiveQuests();
        // Walking backwards keeps the indices valid if DeactivateQuest removes entries from this
        // same list.
        for (int i = activeQuests.Count - 1; i >= 0; i--)
        {
            ActiveQuest activeQuest = activeQuests[i];
            _questManager.DeactivateQuest(activeQuest.Id);
        }

        // The level restarts at 2. Each accepted quest then adds the sum of its task prices: tasks
        // priced 3 and 4 take level 2 to 9.
        _scoreManager.SetLevelCheat(2);

        int iterationCount = 0;
        // Each pass activates the next quest, then accepts every ACTIVE or LOCKED one. The loop
        // repeats until the target id is among the active quests.
        while (_questManager.activeQuestCollection.ActiveQuestList.All(aq => aq.Id != questId))
        {
            _extendedQuestManager.ActivateNextQuest();
            foreach (ActiveQuest nextActiveQuest in _extendedQuestManager.GetActiveQuests(QuestStateType.ACTIVE, QuestStateType.LOCKED))
            {
                int price = nextActiveQuest.ActiveTaskList.Sum(at => at.TaskInfo.Price.Value);
                _scoreManager.SetLevelCheat(_scoreManager.GetLevel() + price);

                _extendedQuestManager.AcceptQuest(nextActiveQuest);
            }

            // Counts passes for the cap below: with 150 quests the loop stops after pass 301, even
            // if the target never became active.
            iterationCount++;

            // Break point for infinite loop
            if (iterationCount > _questManager.questCollection.QuestList.Count * 2)
            {
                break;
            }
        }

        // With IncludeQuest checked, one more activate-and-accept pass runs after the target is
        // reached, so quests active then are accepted too and their prices are added. An unset
        // flag skips this.
        if (CheatArgumentHelper.GetBoolArgument(this, "IncludeQuest").HasValue)
        {
            if (CheatArgumentHelper.GetBoolArgument(this, "IncludeQuest").Value)
            {
                _extendedQuestManager.ActivateNextQuest();
                foreach (ActiveQuest nextActiveQuest in _extendedQuestManager.GetActiveQuests(QuestStateType.ACTIVE, QuestStateType.LOCKED))
                {
                    int price = nextActiveQuest.ActiveTaskList.Sum(at => at.TaskInfo.Price.Value);
                    _scoreManager.SetLevelCheat(_scoreManager.GetLevel() + price);

                    _extendedQuestManager.AcceptQuest(nextActiveQuest);
                }
            }
        }

        TaskIntroduceArea.PrintErrors = true;

        _popupManager.Hide<CheatPopup>();

        // The main scene is reloaded only after all quest and level changes, so it loads with the
        // new state.
        _loadingManager.LoadMainScene();
    }
}
