/*
 * Plays a named action on a character for a set duration and completes when the character reports
 * that the action has ended.
 */
using UnityEngine;
using Zenject;

public class CharacterPlayAnimation : CutsceneCommand
{
    [Inject] private CharacterManager characterManager;
    public string _characterName;
    public string _animationName;
    public float _duration;

    public override void Execute()
    {
        // The PhoneCallThenSpeak name plays nothing here and completes at once.
        if(_animationName == "PhoneCallThenSpeak")
        {
            Complete();
        }
        else
        {
            var character = characterManager.CreateOrGetCharacter(_characterName);
            character.PlayAction(_animationName, _duration, () =>
            {
                Complete();
            });
        }
    }

    public override void ExecuteInstant()
    {
        // Instant mode plays no action; the step only completes.
        Complete();
    }

    public override void Skip()
    {
        var character = characterManager.CreateOrGetCharacter(_characterName);
        // StopAction runs before Reset(false), and then the instant path completes the step.
        character.StopAction();
        character.Reset(false);
        ExecuteInstant();
    }

    public override void ProcessCommandData()
    {
        _characterName = commandData.GetParam("CharacterName");
        _animationName = commandData.GetParam("AnimationName");
        _duration = commandData.GetFloatParam("Duration");
    }
}
