using System.Collections;
using System.Collections.Generic;
using System.Linq;
using com.calnero.core.objective;
using com.calnero.managers;
using com.calnero.quests;
using Zenject;

#if !UNITY_WSA && !UNITY_WSA_10_0
using System;
#endif

public sealed class IdleManager : ZenjectBaseManager<IdleManager>
{
    [Inject] private CharacterInfoManager _characterInfoManager;
    [Inject] private QuestManager _questManager;

    private IdleCollection _idleCollection;
    private const string CollectionPath = "Idles";

    private List<int> CompletedQuests
    {
        get
        {
            if (_questListDirty)
            {
                _completedQuests = _questManager.activeQuestCollection.GetActiveQuests(activeQuest => activeQuest.IsCompleted() || activeQuest.IsEndedCompletely()).Select(activeQuest => activeQuest.Id).ToList();
            }
            return _completedQuests;
        }
    }
    private bool _questListDirty;
    private List<int> _completedQuests;

    protected override bool CanInitialize()
    {
        return base.CanInitialize()
            && _characterInfoManager.IsReady()
            && _questManager.IsReady();
    }

    protected override IEnumerator PreloadAssets()
    {
        ReadCollection<IdleCollection>(CollectionPath, (collection) =>
        {
            _idleCollection = collection;
        });
        yield return WaitForAssets();
    }

    protected override IEnumerator InitializeManager()
    {
        _questManager.QuestRefreshed += OnQuestRefreshed;
        _questListDirty = false;
        _completedQuests = _questManager.activeQuestCollection.GetActiveQuests(activeQuest => activeQuest.IsCompleted() || activeQuest.IsEndedCompletely()).Select(activeQuest => activeQuest.Id).ToList();
        SetManagerReady();
        yield break;
    }

    private void OnQuestRefreshed(ActiveQuest activeQuest)
    {
        _questListDirty = true;
    }

    public bool HasSpawnIdle(int characterId)
    {
        var candidateIdles = from idleData in _idleCollection.Idles
                             where idleData.CharacterId == characterId
                             && idleData.IdleMode == IdleMode.Spawn
                             && idleData.GetWeight() > 0
                             && !idleData.QuestRequirements.Except(CompletedQuests).Any()
                             && !idleData.QuestNotCompleteRequirements.Intersect(CompletedQuests).Any()
                             select idleData;
        return candidateIdles.Count() > 0;
    }

    public bool TryFindSpawnIdle(int characterId, out IdleData result)
    {
        result = null;

        var candidateIdles = from idleData in _idleCollection.Idles
                             where idleData.CharacterId == characterId
                             && idleData.IdleMode == IdleMode.Spawn
                             && idleData.GetWeight() > 0
                             && !idleData.QuestRequirements.Except(CompletedQuests).Any()
                             && !idleData.QuestNotCompleteRequirements.Intersect(CompletedQuests).Any()
                             select idleData;
        var resultList = candidateIdles.ToList();
        if (resultList.Count > 0)
        {
            result = resultList.GetMostPrioritised().GetWeightedRandom();
            return true;
        }
        return false;
    }

    public bool TryFindIdleCutscene(int characterId, out IdleData result, Cutscene currentCutscene, List<IdleData> playHistory)
    {
        IdleData lastPlayed = null;

        result = null;
        if (playHistory.Count > 0 && playHistory.Last().IdleMode == IdleMode.NoSuccessiveLoop)
        {
            lastPlayed = playHistory.Last();
        }

        var candidateIdles = from idleData in _idleCollection.Idles
                             where idleData.CharacterId == characterId
                             && idleData.IdleMode != IdleMode.Spawn
                             && idleData.IdleMode != IdleMode.UserClick
                             && idleData != lastPlayed
                             && !(currentCutscene == null && idleData.IdleMode == IdleMode.NotFirstLoop)
                             && idleData.GetWeight() > 0
                             && !idleData.QuestRequirements.Except(CompletedQuests).Any()
                             && !idleData.QuestNotCompleteRequirements.Intersect(CompletedQuests).Any()
                             && !(from historyIdleData in playHistory
                                  where historyIdleData.IdleMode == IdleMode.Once
                                  select historyIdleData).Contains(idleData)
                             select idleData;
        var resultList = candidateIdles.ToList();
        if (resultList.Count > 0)
        {
            result = resultList.GetMostPrioritised().GetWeightedRandom();
            return true;
        }
        return false;
    }

    public bool TryFindUserClickCutscene(int characterId, out IdleData result)
    {
        result = null;

        var candidateIdles = from idleData in _idleCollection.Idles
                             where idleData.CharacterId == characterId
                             && idleData.IdleMode == IdleMode.UserClick
                             && idleData.GetWeight() > 0
                             && !idleData.QuestRequirements.Except(CompletedQuests).Any()
                             && !idleData.QuestNotCompleteRequirements.Intersect(CompletedQuests).Any()
                             select idleData;
        var resultList = candidateIdles.ToList();
        if (resultList.Count > 0)
        {
            result = resultList.GetMostPrioritised().GetWeightedRandom();
            return true;
        }
        return false;
    }

    public override void Dispose()
    {
        _questManager.QuestRefreshed -= OnQuestRefreshed;
    }
}
