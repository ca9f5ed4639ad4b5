using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Zenject;

/// <summary>
/// One step of a cutscene, made from its CutsceneCommandData by the Factory. A command runs in
/// Execute (or ExecuteInstant when skipping) and must call Complete when it is done; the cutscene
/// then starts the steps that required it.
/// </summary>
public abstract class CutsceneCommand : ScriptableObject
{
    public CutsceneCommandData commandData;
    public Cutscene cutscene;
    public string cutsceneName;

    public bool IsCompleted { get; private set; }

    public abstract void Execute();

    /// <summary>
    /// The result of the step without its animation or wait; by default just completes.
    /// </summary>
    public virtual void ExecuteInstant()
    {
        Complete();
    }

    /// <summary>
    /// Called on a running command when its cutscene is skipped.
    /// </summary>
    public virtual void Skip()
    {
        if (!IsCompleted && !(this is INotSkipableCommand))
        {
            ExecuteInstant();
        }
    }

    /// <summary>
    /// Reads the command's parameters out of commandData.
    /// </summary>
    public virtual void ProcessCommandData()
    {
    }

    /// <summary>
    /// Only the first call counts, so a skip racing the normal end does not complete twice.
    /// </summary>
    public virtual void Complete()
    {
        if (IsCompleted)
        {
            return;
        }

        IsCompleted = true;
        if (cutscene != null)
        {
            cutscene.OnCommandComplete(this);
        }
    }

    /// <summary>
    /// Makes the command class named by CutsceneCommandData.commandName and injects it from the
    /// container.
    /// </summary>
    public class Factory
    {
        /// <summary>
        /// When false, commands are made without reading their parameters (validation and startup
        /// replays read them themselves).
        /// </summary>
        public static bool ProcessCommandData = true;

        private static Dictionary<string, Type> _commandTypes;

        [Inject] private DiContainer _container;

        public CutsceneCommand Create(CutsceneCommandData commandData, Cutscene cutscene)
        {
            Type type;
            if (!CommandTypes.TryGetValue(commandData.commandName ?? string.Empty, out type))
            {
                throw new InvalidOperationException("Unknown cutscene command: " + commandData.commandName);
            }

            var command = (CutsceneCommand)CreateInstance(type);
            _container.Inject(command);
            command.commandData = commandData;
            command.cutscene = cutscene;
            command.cutsceneName = cutscene != null ? cutscene.CutsceneName : string.Empty;

            if (ProcessCommandData)
            {
                command.ProcessCommandData();
            }

            return command;
        }

        private static Dictionary<string, Type> CommandTypes
        {
            get
            {
                if (_commandTypes == null)
                {
                    _commandTypes = typeof(CutsceneCommand).Assembly.GetTypes()
                        .Where(t => !t.IsAbstract && typeof(CutsceneCommand).IsAssignableFrom(t))
                        .ToDictionary(t => t.Name);
                }

                return _commandTypes;
            }
        }
    }
}
