/*
 * Walks a character to a map locator that ProcessCommandData resolves once. Execute stands a
 * seated character up and completes when MoveTo calls back. ExecuteInstant places the character at
 * the locator, and Skip resets it first.
 */
using UnityEngine;
using Zenject;
using com.calnero.puzzlecafe;

public class CharacterWalkTo : CutsceneCommand
{
    [Inject] private LocatorLoader _locatorLoader;
    [Inject] private CharacterManager _characterManager;

    private string _characterName;
    private MapLocator _locator;

    public override void Execute()
    {
        var character = _characterManager.CreateOrGetCharacter(_characterName);

        var characterAi = character.GetComponent<CharacterAI>();
        if(characterAi.IsSitting())
        {
            characterAi.Stand();
        }

        // Both callback arguments are ignored, so the step completes whatever result the move
        // reports.
        character.MoveTo(_locator.transform, (bool a, UnityEngine.AI.NavMeshPathStatus b) => { Complete(); });
    }

    public override void ExecuteInstant()
    {
        var character = _characterManager.CreateOrGetCharacter(_characterName);
        character.SetPosition(_locator.transform.position);
        Complete();
    }

    public override void Skip()
    {
        var character = _characterManager.CreateOrGetCharacter(_characterName);
        character.Reset(true);
        ExecuteInstant();
    }

    public override void ProcessCommandData()
    {
        _characterName = commandData.GetParam("CharacterName");
        // LocatorAreaId is read with int.Parse directly rather than GetIntParam; both throw on a
        // non-numeric value.
        int locatorAreaId = int.Parse(commandData.GetParam("LocatorAreaId"));
        string locatorName = commandData.GetParam("LocatorName");
        _locator = _locatorLoader.GetLocator(locatorAreaId, locatorName);
    }
}
