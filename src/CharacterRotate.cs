/*
 * Rotates a character about the vertical axis by a configured angle. The turn is animated in
 * Execute and applied directly in ExecuteInstant and Skip.
 */
using UnityEngine;
using Zenject;

public class CharacterRotate : CutsceneCommand
{
    [Inject] private CharacterManager _characterManager;

    public string _characterName;
    public float _rotation;

    public override void Execute()
    {
      Character character = _characterManager.CreateOrGetCharacter(_characterName); 
      // The step completes from RotateTo's callback, once the animated turn ends.
      character.RotateTo(new Vector3(0,_rotation,0), () => { Complete(); });
    }

    public override void ExecuteInstant()
    {
        Character character = _characterManager.CreateOrGetCharacter(_characterName);
        // Transform.Rotate adds _rotation degrees of yaw to the current orientation, so the result
        // depends on where the character already faces.
        character.transform.Rotate(new Vector3(0,_rotation,0));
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
        _rotation = commandData.GetFloatParam("Rotation");
    }
}
