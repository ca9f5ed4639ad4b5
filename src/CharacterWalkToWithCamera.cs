/*
 * Walks a character to a map locator while the main camera follows it. Execute stands a seated
 * character up and switches on the isometric camera's follow mode for the character's transform.
 * It switches follow mode off in the MoveTo callback before completing. ExecuteInstant and Skip
 * instead place the character and move the camera straight to the target.
 */
using UnityEngine;
using Zenject;
using com.calnero.puzzlecafe;
using static CharacterAI;

public class CharacterWalkToWithCamera : CutsceneCommand
{
    [Inject] private LocatorLoader _locatorLoader;
    [Inject] private CharacterManager _characterManager;
    [Inject] private SceneResourceHolder _sceneResourceHolder;

    private string _characterName;
    private MapLocator _target;


    public override void Execute()
    {
        Character character = _characterManager.CreateOrGetCharacter(_characterName);

        var cameraController = _sceneResourceHolder.GetMainCamera().GetComponent<IsometricCameraController>();

        var characterAi = character.GetComponent<CharacterAI>();
        if (characterAi.IsSitting())
        {
            characterAi.Stand();
        }

        cameraController.StartFallowMode(character.transform);

        character.MoveTo(_target.transform, (bool a, UnityEngine.AI.NavMeshPathStatus b) => 
        { 
            cameraController.StoptFallowMode();
            Complete();
        });
    }

    public override void ExecuteInstant()
    {
        var character = _characterManager.CreateOrGetCharacter(_characterName);
        var cameraController = _sceneResourceHolder.GetMainCamera().GetComponent<IsometricCameraController>();
        character.SetPosition(_target.transform.position);
        // The camera move with duration 0 still returns a tween, and completing through its
        // OnComplete ties the end of the step to the camera reaching the target.
        DG.Tweening.TweenSettingsExtensions.OnComplete(cameraController.MoveTo(_target.transform.position, 0), () => { Complete(); });
    }

    public override void Skip()
    {
        var character = _characterManager.CreateOrGetCharacter(_characterName);
        var cameraController = _sceneResourceHolder.GetMainCamera().GetComponent<IsometricCameraController>();
        // Follow mode is stopped first because Skip can arrive while Execute's walk is still under
        // way with the camera following.
        cameraController.StoptFallowMode();
        character.Reset(true);
        ExecuteInstant();
    }

    public override void ProcessCommandData()
    {
        _characterName = commandData.GetParam("CharacterName");
        int locatorAreaId = int.Parse(commandData.GetParam("LocatorAreaId"));
        string locatorName = commandData.GetParam("LocatorName");
        _target = _locatorLoader.GetLocator(locatorAreaId, locatorName);
    }
}
