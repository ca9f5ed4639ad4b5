/*
 * Has the character Meg react to the last match-3 result with a wave and a speech group running in
 * parallel, only while megCommented is false. The step completes at once when no reaction is due.
 * Otherwise it completes after both actions call back, counted down in OnParallelActionEnd.
 */
using UnityEngine;
using Zenject;
using com.calnero.puzzlecafe;
using static CharacterAI;

public class MakeMatch3Conclusion : CutsceneCommand, IIdleOnlyCommand
{
    [Inject] private Match3ResultTracker _match3ResultTracker;
    [Inject] private GameConfigurationManager _configManager;
    [Inject] private SpeechManager _speechManager;
    [Inject] private CharacterManager _characterManager;
    [Inject] private FluxCore.DataGenerator.DataManager _dataManager;
    [Inject] private com.calnero.localization.LocalizationManager _localizationManager;

    private int _parallelActionCount = 2;

    public override void Execute()
    {
        var meg = _characterManager.CreateOrGetCharacter("Meg");

        Match3PerformanceType type = _match3ResultTracker.GetPerformanceConclusion(true);

        // Random.Range with ints excludes the upper bound, so the roll is 0 to 98. With the
        // default of 100 it always passes, and a setting of 30 passes for rolls 0 to 29.
        if (_match3ResultTracker.megCommented == false && type != Match3PerformanceType.None
        && Random.Range(0, 99) < _configManager.GetIntConfiguration("CommentAfterMatch3Percentage", 100))
        {
            SpeechBubble speechBubbleGroup = _speechManager.FindRandomGroupByType((SpeechBubbleType)type);
            if (speechBubbleGroup != null)
            {
                meg.Wave(() =>
                {
                    OnParallelActionEnd();
                });
                meg.ShowSpeechBubbleGroup(speechBubbleGroup.SpeechBubbleData, () =>
                {
                    OnParallelActionEnd();
                });
            }
            else
            {
                Debug.LogError("Could not find match3 conclusion for type " + type);
                Complete();
            }
        }
        else
        {
            Complete();
        }

        // megCommented is set on every run, including runs where no comment was made.
        _match3ResultTracker.megCommented = true;
    }

    public override void ExecuteInstant()
    {
        Execute();
    }

    private void OnParallelActionEnd()
    {
        // _parallelActionCount starts at 2, one per action, so Complete runs only after both the
        // wave and the speech have ended.
        _parallelActionCount--;
        if (_parallelActionCount <= 0)
        {
            Complete();
        }
    }
}
