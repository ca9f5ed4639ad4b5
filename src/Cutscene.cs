using System.Collections.Generic;
using System.Linq;
using RSG;

/// <summary>
/// One run of a cutscene: its commands start as soon as every command they require has completed,
/// so independent commands run side by side. OnComplete resolves when all have completed.
/// </summary>
public class Cutscene
{
    public enum State
    {
        Idle,
        Started,
        Paused,
        Completed
    }

    public string CutsceneName;
    public int CutseneId;
    public List<CutsceneCommand> commandList = new List<CutsceneCommand>();

    /// <summary>
    /// Normal runs Execute; Skip runs ExecuteInstant (commands that cannot be skipped still run
    /// Execute); Startup restores state through IExecuteOnStartup and completes the rest at once;
    /// idle-only commands run only in Idle mode.
    /// </summary>
    public ExecutionMode ExecutionMode = ExecutionMode.Normal;

    public State CurrentState { get; private set; }

    private readonly Promise _promise = new Promise();
    private readonly HashSet<CutsceneCommand> _started = new HashSet<CutsceneCommand>();
    private readonly HashSet<int> _completedIds = new HashSet<int>();

    public IPromise OnComplete
    {
        get { return _promise; }
    }

    public IPromise Start()
    {
        if (CurrentState != State.Idle)
        {
            return _promise;
        }

        CurrentState = State.Started;
        StartReadyCommands();
        return _promise;
    }

    public void Pause()
    {
        if (CurrentState == State.Started)
        {
            CurrentState = State.Paused;
        }
    }

    public void Resume()
    {
        if (CurrentState == State.Paused)
        {
            CurrentState = State.Started;
            StartReadyCommands();
        }
    }

    /// <summary>
    /// Switches to skip mode and asks every running command to finish at once.
    /// </summary>
    public void Skip()
    {
        ExecutionMode = ExecutionMode.Skip;
        foreach (var command in _started.Where(c => !c.IsCompleted).ToList())
        {
            command.Skip();
        }
    }

    /// <summary>
    /// Called by a command when it completes.
    /// </summary>
    public void OnCommandComplete(CutsceneCommand command)
    {
        _completedIds.Add(command.commandData.id);
        if (CurrentState == State.Started)
        {
            StartReadyCommands();
        }
    }

    private void StartReadyCommands()
    {
        // Commands completing synchronously start their followers from within this loop, so each
        // pass re-reads the list until nothing new is ready.
        bool startedAny = true;
        while (startedAny && CurrentState == State.Started)
        {
            startedAny = false;
            foreach (var command in commandList.ToList())
            {
                if (CurrentState != State.Started)
                {
                    return;
                }

                if (_started.Contains(command) || !command.commandData.requirements.All(_completedIds.Contains))
                {
                    continue;
                }

                _started.Add(command);
                startedAny = true;
                Run(command);
            }
        }

        if (CurrentState == State.Started && commandList.All(c => c.IsCompleted))
        {
            CurrentState = State.Completed;
            _promise.Resolve();
        }
    }

    private void Run(CutsceneCommand command)
    {
        if (command is IIdleOnlyCommand && ExecutionMode != ExecutionMode.Idle)
        {
            command.Complete();
            return;
        }

        switch (ExecutionMode)
        {
            case ExecutionMode.Startup:
                var startup = command as IExecuteOnStartup;
                if (startup != null)
                {
                    startup.ExecuteStartup();
                }
                else
                {
                    command.Complete();
                }
                break;
            case ExecutionMode.Skip:
                if (command is INotSkipableCommand)
                {
                    command.Execute();
                }
                else
                {
                    command.ExecuteInstant();
                }
                break;
            default:
                command.Execute();
                break;
        }
    }
}
