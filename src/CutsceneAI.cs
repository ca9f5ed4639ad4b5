/*
 * Keeps a character busy with idle cutscenes chosen by IdleManager. Work asks for a cutscene for
 * the character's panel id, starts it in Idle mode and records it in IdleHistory, and its
 * completion calls Work again, forming a chain. A cutscene start or skin selection mode stops the
 * chain (pause, reset the character, free the locator), and leaving either restarts it. Clicks go
 * first to an open speech balloon, otherwise they may swap in a click cutscene. Exit walks to a
 * random spawn locator and destroys the character through CharacterManager.
 */
using System.Collections.Generic;
using FluxCore;
using Newtonsoft.Json;
using NaughtyAttributes;
using UnityEngine;
using Zenject;

public class CutsceneAI : CharacterAI
{
    [SerializeField] private bool LeaveOnNothingToDo;
    [SerializeField] private bool ListenMouseClicks;

    [Inject] private CharacterManager _characterManager;
    [Inject] private LocatorLoader _locatorLoader;
    [Inject] private IdleManager _idleManager;
    [Inject] private CutsceneManager _cutsceneManager;

    /// <summary>
    /// Every started idle or click cutscene is appended here, and the list is passed to each idle
    /// search.
    /// </summary>
    [SerializeField, ReadOnly] private List<IdleData> IdleHistory;

    private string _cutsceneName;
    private Cutscene _cutscene;

    private List<MapLocatorGroupComponent> _spawnLocators;

    void Awake()
    {
        base.Awake();
    }

    private void Start()
    {
        base.Start();
        _spawnLocators = _locatorLoader.GetLocatorGroupList(1, LocatorTypeDefinitions.LocatorGroupTypes.AISpawnLocators);

        // If a cutscene is already running, work starts on the cutscene-ended signal instead.
        if (!cutsceneManager.IsAnyCutsceneRunning())
        {
            Work();
        }
    }

    protected override void OnCutscene(CutsceneSignal cutsceneSignal)
    {
        // A cutscene start halts the idle chain; a cutscene end restarts it.
        if (cutsceneSignal.IsStarted)
        {
            Stop();
        }
        else
        {
            Work();
        }
    }

    protected override void OnSkinSelection(SkinSelectionSignal skinSelectionSignal)
    {
        if (!skinSelectionSignal.IsCutscenePlaying)
        {
            if (skinSelectionSignal.IsInSelectionMode)
            {
                Stop();
            }
            else
            {
                Work();
            }
        }
    }

    private void OnMouseDown()
    {
        // An open speech balloon takes the click before anything else.
        if (Character.SpeechBalloon.isActiveAndEnabled)
        {
            Character.SpeechBalloon.OnClick();
            return;
        }

        // Click cutscenes can only replace an idle cutscene that is active.
        if (!ListenMouseClicks || _cutscene == null)
        {
            return;
        }

        IdleData data;
        _idleManager.TryFindUserClickCutscene(Character.CharacterPanelId, out data);
        if (data != null)
        {
            // The current cutscene is paused, not finished, and the click cutscene resumes the
            // chain through Work when it ends.
            _cutscene.Pause();
            _cutscene = _cutsceneManager.GetCutscene(data.CutsceneName);
            _cutscene.ExecutionMode = ExecutionMode.Idle;
            IdleHistory.Add(data);
            _cutscene.Start().Then(() => { Work(); });
        }
        else
        {
            Debug.Log(name + " nothing to do on click.");
        }
    }

    /// <summary>
    /// Passes the current cutscene and the history to the idle search; each started cutscene calls
    /// Work again when it completes, so the chain runs until no cutscene is found.
    /// </summary>
    [Button()]
    public void Work()
    {
        IdleData idleData = null;
        _idleManager.TryFindIdleCutscene(Character.CharacterPanelId, out idleData, _cutscene, IdleHistory);
        if (idleData != null)
        {
            _cutscene = _cutsceneManager.GetCutscene(idleData.CutsceneName);
            _cutscene.ExecutionMode = ExecutionMode.Idle;
            _cutsceneName = _cutscene.CutsceneName;
            IdleHistory.Add(idleData);
            _cutscene.Start().Then(() =>
            {
                Work();
            });
        }
        else
        {
            Debug.Log(name + " nothing to do.");
            // Without LeaveOnNothingToDo, the character stays until something calls Work again.
            if (LeaveOnNothingToDo)
            {
                Exit();
            }
        }
    }

    [Button()]
    private void Stop()
    {
        if (_cutscene != null)
        {
            _cutscene.Pause();
            _cutscene = null;
            _cutsceneName = string.Empty;
        }

        // Resets the character and frees its locator whether or not a cutscene was active.
        Character.Reset(false);
        RemoveCurrentLocator();
    }

    [Button()]
    private void Exit()
    {
        if (IsSitting())
        {
            Stand();
        }

        Transform randomExit = _spawnLocators.GetRandomElement().transform;
        Character.MoveTo(randomExit, (finished, status) =>
        {
            // CharacterManager keys characters by the name CreateCharacter gives the GameObject,
            // so this name matches its entry.
            _characterManager.DestroyCharacter(name);
        });
    }

    private void OnDestroy()
    {
        // Pauses and drops any active cutscene before the base cleanup.
        if (_cutscene != null)
        {
            _cutscene.Pause();
            _cutscene = null;
            _cutsceneName = string.Empty;
        }

        base.OnDestroy();
    }
}
