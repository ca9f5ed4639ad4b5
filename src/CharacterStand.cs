/*
 * Makes a character stand up from its current seat and completes at once; Execute and
 * ExecuteInstant take the same path.
 */
using UnityEngine;
using Zenject;

public class CharacterStand : CutsceneCommand
{
    [Inject] private CharacterManager _characterManager;

    private string _characterName;

    public override void Execute()
    {
       ExecuteInstant();
    } 

    public override void ExecuteInstant()
    {
        Character character = _characterManager.CreateOrGetCharacter(_characterName);
        CharacterAI characterAi = character.GetComponent<CharacterAI>();

        // Standing applies only when the current locator has a stand point; otherwise nothing
        // moves, but the step still completes.
        if (characterAi.GetCurrentLocator() != null && characterAi.GetCurrentLocator().HasStandLocator())
        {
            characterAi.Stand();
        }

        Complete();
    }

    public override void ProcessCommandData()
    {
        _characterName = commandData.GetParam("CharacterName");
    }
}
