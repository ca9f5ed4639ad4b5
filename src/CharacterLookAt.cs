/*
 * Turns a named character to face a map locator. ProcessCommandData resolves the locator once from
 * an area id and a name, and every run path reuses it. Execute waits for the character's LookAt
 * callback, ExecuteInstant snaps the rotation and completes, and Skip resets the character before
 * snapping.
 */
using UnityEngine;
using Zenject;
using static CharacterAI;

public class CharacterLookAt : CutsceneCommand
{
    [Inject] private CharacterManager characterManager;

    [Inject] private LocatorLoader _locatorLoader;

    private string _characterName;
    private MapLocator _locator;

    public override void Execute()
    {
        var character = characterManager.CreateOrGetCharacter(_characterName);
        character.LookAt(_locator.transform.position, () => Complete());
    }

    public override void ExecuteInstant()
    {
        var character = characterManager.CreateOrGetCharacter(_characterName);
        // Transform.LookAt points the forward axis straight at the position, so a difference in
        // height also tilts the character.
        character.transform.LookAt(_locator.transform.position);
        Complete();
    }

    public override void Skip()
    {
        var character = characterManager.CreateOrGetCharacter(_characterName);
        character.Reset(true);
        ExecuteInstant();
    }

    public override void ProcessCommandData()
    {
        _characterName = commandData.GetParam("CharacterName");

        int locatorAreaId = int.Parse(commandData.GetParam("LocatorAreaId"));
        string locatorName = commandData.GetParam("LocatorName");
        _locator = _locatorLoader.GetLocator(locatorAreaId, locatorName);
    }
}
