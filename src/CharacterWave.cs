/*
 * Plays a character's wave and completes when it ends. ExecuteInstant completes without waving,
 * and Skip resets the character first.
 */
using UnityEngine;
using Zenject;

public class CharacterWave : CutsceneCommand
{
    [Inject] private CharacterManager _characterManager;
    
    public string _characterName;
    
    public override void Execute()
    {
        Character character = _characterManager.CreateOrGetCharacter(_characterName);
        // The step lasts exactly as long as Wave takes to call back.
        character.Wave(() => { Complete(); });
    }

    public override void ExecuteInstant()
    {
        Complete();
    }

    public override void Skip()
    {
        Character character = _characterManager.CreateOrGetCharacter(_characterName);
        character.Reset(true);
        ExecuteInstant();
    }

    public override void ProcessCommandData()
    {
        _characterName = commandData.GetParam("CharacterName");
    }
}
