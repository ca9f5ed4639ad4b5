/*
 * Runs another cutscene, looked up by the name held in the "TaskGroupId" parameter, and completes
 * when that cutscene's Start promise resolves. The three entry points differ only in the execution
 * mode set beforehand: unchanged for Execute, Skip for ExecuteInstant, Startup for ExecuteStartup.
 * A missing cutscene, or one without a command list, completes immediately, with a warning only
 * when the manager's CutsceneLogs flag is on.
 */
using UnityEngine;
using Zenject;

public class SubCutscene : CutsceneCommand, IExecuteOnStartup
{
    [Inject] private CutsceneManager _cutsceneManager;
    private Cutscene _cutscene;

    public string SubCutsceneName;

    public override void ProcessCommandData()
    {
        SubCutsceneName = commandData.GetParam("TaskGroupId");
        _cutscene = _cutsceneManager.GetCutscene(SubCutsceneName);
    }

    public override void Execute()
    {
        if (_cutscene == null || _cutscene.commandList == null)
        {
            if (_cutsceneManager.CutsceneLogs)
            {
                Debug.LogWarning("Could not find subcutscene named " + SubCutsceneName);
            }

            Complete();
            return;
        }

        _cutscene.Start().Then(() => { Complete(); });
    }

    public override void ExecuteInstant()
    {
        if (_cutscene == null || _cutscene.commandList == null)
        {
            if (_cutsceneManager.CutsceneLogs)
            {
                Debug.LogWarning("Could not find subcutscene named " + SubCutsceneName);
            }

            Complete();
            return;
        }

        // The mode is set before Start so the sub-cutscene runs its commands in skip fashion.
        _cutscene.ExecutionMode = ExecutionMode.Skip;
        _cutscene.Start().Then(() => { Complete(); });
    }

    public void ExecuteStartup()
    {
        // The startup path resolves the cutscene itself here, since it is called without a prior
        // ProcessCommandData.
        ProcessCommandData();

        if (_cutscene == null || _cutscene.commandList == null)
        {
            if (_cutsceneManager.CutsceneLogs)
            {
                Debug.LogWarning("Could not find subcutscene named " + SubCutsceneName);
            }

            Complete();
            return;
        }

        _cutscene.ExecutionMode = ExecutionMode.Startup; 
        
        _cutscene.Start().Then(() => { Complete(); });
    }
}
