/*
 * Loads the cutscene data collection during preload and builds a Cutscene from each entry, with
 * commands from the injected factory. currentCutscene is the shared state: SetCutScene fills it,
 * and the completion handler clears it, so only one cutscene plays at a time. A
 * CutsceneSignal(true) is fired before a start and a CutsceneSignal(false) after completion.
 * Inspector buttons run skip, replay and two data validations.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using com.calnero.managers;
using RSG;
using UnityEngine;
using UnityEngine.Assertions;
using Zenject;
using NaughtyAttributes;

public sealed class CutsceneManager : ZenjectBaseManager<CutsceneManager>
{
    [Inject] private CutsceneCommand.Factory _cutsceneCommandFactory;
    [Inject] private SignalBus _signalBus;
    [Inject] private LogManager _logManager;
    public bool CutsceneLogs;

    /// <summary>
    /// Set by every SetCutScene and never cleared, so PlayLastCutscene replays the most recent
    /// cutscene.
    /// </summary>
    public string DebugCurrentCutsceneName;
    public Cutscene currentCutscene;

    public CutsceneSkipButton cutsceneSkipButton;

    /// <summary>
    /// Assigned only when the preload callback runs; every lookup below dereferences it, so preload
    /// must have finished first.
    /// </summary>
    private CutsceneDataCollection cutsceneDataCollection;

    protected override IEnumerator PreloadAssets()
    {
        ReadCollection<CutsceneDataCollection>("Cutscenes", (collection) =>
        {
            cutsceneDataCollection = collection;
        });

        yield return WaitForAssets();
    }

    protected override IEnumerator InitializeManager()
    {
        // No setup beyond the preload, so the manager reports ready at once.
        SetManagerReady();

        yield break;
    }

    public List<CutsceneData> GetCutsceneDataList()
    {
        return cutsceneDataCollection.Cutscenes;
    }

    public CutsceneData GetCutsceneDataByName(string cutsceneName)
    {
        return cutsceneDataCollection.GetCutsceneDataByName(cutsceneName);
    }

    public CutsceneData GetCutsceneDataById(int id)
    {
        return cutsceneDataCollection.GetCutsceneDataById(id);
    }

    /// <summary>
    /// Returns null for an unknown name; otherwise each call builds a new Cutscene with fresh
    /// command instances.
    /// </summary>
    public Cutscene GetCutscene(string cutsceneName)
    {
        var cutsceneData = GetCutsceneDataByName(cutsceneName);
        
        if (cutsceneData != null)
        {
            return CreateCutscene(cutsceneData);
        }

        return null;
    }

    public Cutscene GetCutsceneById(int cutsceneId)
    {
        var cutsceneData = GetCutsceneDataById(cutsceneId);

        if (cutsceneData != null)
        {
            return CreateCutscene(cutsceneData);
        }

        return null;
    }

    /// <summary>
    /// Commands are created in data order and added in that order, each given the cutscene it
    /// belongs to.
    /// </summary>
    public Cutscene CreateCutscene(CutsceneData cutsceneData)
    {
        var cutscene = new Cutscene()
        {
            CutsceneName = cutsceneData.name,
            CutseneId = cutsceneData.id
        };

        foreach (CutsceneCommandData commandData in cutsceneData.data)
        {
            var command = _cutsceneCommandFactory.Create(commandData, cutscene);
            cutscene.commandList.Add(command);
        }

        return cutscene;
    }

    /// <summary>
    /// An unknown name only logs a warning and returns an already-resolved promise, so a caller's
    /// chain continues as if the cutscene had finished.
    /// </summary>
    public IPromise PlayCutsceneByName(string cutsceneName)
    {
        var cutscene = GetCutscene(cutsceneName);

        if (cutscene != null)
        {
            SetCutScene(cutscene);
            return StartCutscene();
        }

        Debug.LogWarning("Could not find cutscene named:" + cutsceneName);
        return Promise.Resolved();

    }

    public IPromise PlayCutsceneById(int cutsceneId)
    {
        var cutscene = GetCutsceneById(cutsceneId);

        if (cutscene != null)
        {
            SetCutScene(cutscene);
            return StartCutscene();
        }

        Debug.LogWarning("Could not find cutscene id:" + cutsceneId);
        return Promise.Resolved();
    }

    public IPromise PlayCutSceneByData(CutsceneData cutsceneData)
    {
        var cutscene = CreateCutscene(cutsceneData);
        SetCutScene(cutscene);

        return StartCutscene();
    }

    /// <summary>
    /// Returns false and keeps the existing cutscene when one is already set. The Play methods
    /// ignore this result and go on to StartCutscene, which then acts on the existing cutscene.
    /// </summary>
    public bool SetCutScene(Cutscene cutscene)
    {
        if (currentCutscene != null)
        {
            return false;
        }

        currentCutscene = cutscene;
        DebugCurrentCutsceneName = cutscene.CutsceneName;

        return true;
    }

    /// <summary>
    /// Starts only an Idle cutscene. For example, a second PlayCutsceneByName during a Started one
    /// fails in SetCutScene, finds the state Started here, and gets a rejected promise.
    /// </summary>
    IPromise StartCutscene()
    {
        if (currentCutscene.CurrentState == Cutscene.State.Idle)
        {
            Debug.Log("CutsceneManager cutscene started : " + currentCutscene.CutsceneName);

            BeforeCutsceneStart();

            var cutscenePromise = currentCutscene.Start();
            // The completion handler is chained on the same promise that is returned, so
            // currentCutscene is cleared and the end signal is fired once the cutscene's promise
            // resolves.
            cutscenePromise.Then(() => OnCutsceneComplete());

            return cutscenePromise;
        }

        return Promise.Rejected(new System.Exception { Source = "CutsceneManager.StartCutscene Current CutsceneState is not Idle" });
    }

    void OnCutsceneComplete()
    {
        Debug.Log("CutScene Completed");

        currentCutscene = null;

        AfterCutsceneComplete();
    }

    /// <summary>
    /// Pause acts only on a Started cutscene and Resume only on a Paused one; every other case
    /// returns false.
    /// </summary>
    public bool PauseCutscene()
    {
        if (currentCutscene == null)
        {
            return false;
        }

        if (currentCutscene.CurrentState == Cutscene.State.Started)
        {
            Debug.Log("CutsceneManager cutscene paused : " + currentCutscene.CutsceneName);

            currentCutscene.Pause();

            return true;
        }

        return false;
    }

    public bool ResumeCutscene()
    {
        if (currentCutscene == null)
        {
            return false;
        }

        if (currentCutscene.CurrentState == Cutscene.State.Paused)
        {
            Debug.Log("CutsceneManager cutscene resumed : " + currentCutscene.CutsceneName);

            currentCutscene.Resume();

            return true;
        }

        return false;
    }

    [Button]
    public void SkipCutscene()
    {
        // Logs the skip with the cutscene's id through the log manager, then skips; a current
        // cutscene is required.
        _logManager.logAction(200103, currentCutscene.CutseneId);
        currentCutscene.Skip();
    }

    [Button]
    public void PlayLastCutscene()
    {
        PlayCutsceneByName(DebugCurrentCutsceneName);
    }

    void BeforeCutsceneStart()
    {
        _signalBus.Fire(new CutsceneSignal(true));
    }

    private void AfterCutsceneComplete()
    {
        _signalBus.Fire(new CutsceneSignal(false));
    }

    public bool IsAnyCutsceneRunning()
    {
        return currentCutscene != null;
    }

    [Button]
    void ParseValidation()
    {
        Assert.raiseExceptions = true;
        // Factory-side processing is turned off so CreateCutscene only builds commands. Each
        // command is then processed here with asserts raising exceptions, which lets one failure
        // be logged with the cutscene name and command id while the rest still run.
        CutsceneCommand.Factory.ProcessCommandData = false;

        foreach (var cutsceneData in cutsceneDataCollection.Cutscenes)
        {
            // Entries whose status is "0" are left out of both validations.
            if (cutsceneData.status == "0")
                continue;

            var instance = CreateCutscene(cutsceneData);

            foreach (var command in instance.commandList)
            {
                try
                {
                    command.ProcessCommandData();
                }
                catch (System.Exception ex)
                {
                    Debug.LogException(ex);
                    Debug.LogError(command.cutsceneName + " id:" + command.commandData.id + " failed to process validation.");
                }
            }
        }

        CutsceneCommand.Factory.ProcessCommandData = true;
        Assert.raiseExceptions = false;
    }

    [Button]
    void RequirementValidation()
    {
        CutsceneCommand.Factory.ProcessCommandData = false;

        foreach (var cutsceneData in cutsceneDataCollection.Cutscenes)
        {
            if (cutsceneData.status == "0")
                continue;

            var instance = CreateCutscene(cutsceneData);

            var completedIds = new List<int>();
            var lastCount = instance.commandList.Count;

            while (instance.commandList.Count > 0)
            {
                // Walking backwards keeps RemoveAt from shifting indexes not yet visited. Example:
                // A(id 1, no requirements), B(id 2, needs 1), C(id 3, needs 4). Pass one removes
                // only A, because B is visited before A is done. Pass two removes B. Pass three
                // removes nothing, so an error is logged for C.
                for (var i = instance.commandList.Count - 1;  i >= 0 ;  i--)
                {
                    var cs = instance.commandList[i];

                    // Except leaves the requirements not yet completed; none left, including no
                    // requirements at all, means the command can run.
                    if(!System.Linq.Enumerable.Any(cs.commandData.requirements.Except(completedIds)))
                    {
                        // all requirements are met
                        completedIds.Add(cs.commandData.id);
                        instance.commandList.RemoveAt(i);
                    }
                }

                if (lastCount == instance.commandList.Count)
                {
                    Debug.LogError(instance.CutsceneName + " cannot complete their requirements.");
                    break;
                }
                else
                {
                    lastCount = instance.commandList.Count;
                }
            }
        }

        CutsceneCommand.Factory.ProcessCommandData = true;
    }
}
