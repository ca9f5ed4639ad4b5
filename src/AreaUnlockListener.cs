/*
 * Keeps the quest manager's active area unlocked in the unlock manager. The Start coroutine waits
 * until the active area list is non-empty and the unlock manager reports ready, then unlocks the
 * current active area once. After that, each OnActiveAreaChanged event, subscribed in Initialize,
 * unlocks the newly active area if it is still locked.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using com.calnero.quests;
using UnityEngine;
using Zenject;

public class AreaUnlockListener : MonoBehaviour, IInitializable, IDisposable
{
    [Inject] ExtendedQuestManager _extendedQuestManager;
    [Inject] UnlockManager _unlockManager;

    protected IEnumerator Start()
    {
        // Wait for the starting areas of the game to be unlocked.
        var startingAreas = new List<int>() { 0, 1, 2 };
        foreach (var areaNo in startingAreas)
        {
            while (_extendedQuestManager.GetActiveAreaList() == null || _extendedQuestManager.GetActiveAreaList().Count == 0)
            {
                yield return null;
            }
        }

        // The unlock check and unlock call below run only after IsReady returns true.
        while (!_unlockManager.IsReady())
        {
            yield return null;
        }

        var activeAreaNo = _extendedQuestManager.ActiveAreaNo;
        if (!_unlockManager.IsUnlocked(UnlockType.Area, activeAreaNo))
        {
            _unlockManager.Unlock(UnlockType.Area, activeAreaNo);
        }

        Debug.Log("<color=green><b>Starting areas unlocked!</b></color>");
    }

    public void Initialize()
    {
        _extendedQuestManager.OnActiveAreaChanged += OnActiveAreaChanged;
    }

    public void Dispose()
    {
        if (_extendedQuestManager != null)
        {
            _extendedQuestManager.OnActiveAreaChanged -= OnActiveAreaChanged;
        }
    }

    void OnActiveAreaChanged(int activeAreaId, ActiveQuest activeQuest)
    {
        // Events that arrive before the unlock manager is ready are dropped. The Start coroutine
        // unlocks whichever area is active at the moment readiness is reached.
        if (!_unlockManager.IsReady())
        {
            return;
        }

        if (!_unlockManager.IsUnlocked(UnlockType.Area, activeAreaId))
        {
            _unlockManager.Unlock(UnlockType.Area, activeAreaId);
        }
    }
}
