/*
 * Has a character set down a dish of a given food and play the SitEat action, completing when that
 * action ends. Execute and Skip test the same condition before acting: a current locator that has
 * a stand point. ExecuteInstant does not place the dish at all.
 */
using UnityEngine;
using Zenject;

public class CharacterPutDish : CutsceneCommand
{
    [Inject] private CharacterManager _characterManager;
    [Inject] private FoodManager _foodManager;

    private string _characterName;
    private int _foodId;

    public override void Execute()
    {
        Character character = _characterManager.CreateOrGetCharacter(_characterName);
        CharacterAI characterAi = character.GetComponent<CharacterAI>();

        // Only acts when the character holds a locator that has a stand point; otherwise the step
        // completes at once.
        if (characterAi.GetCurrentLocator() != null && characterAi.GetCurrentLocator().HasStandLocator())
        {
            FoodInfo food = _foodManager.GetFood(_foodId);
            characterAi.PutDish(food);

            // Complete is deferred to the SitEat action's callback, so the step lasts as long as
            // that action.
            character.PlayAction("SitEat", null, () => { Complete(); });
        }
        else
        {
            Complete();
        }
    }

    public override void ExecuteInstant()
    {
        Complete();
    }

    public override void Skip()
    {
        Character character = _characterManager.CreateOrGetCharacter(_characterName);
        CharacterAI characterAi = character.GetComponent<CharacterAI>();

        if (characterAi.GetCurrentLocator() != null && characterAi.GetCurrentLocator().HasStandLocator())
        {
            // A skipped step leaves the character standing rather than seated at the dish.
            characterAi.Stand();
        }

        Complete();
    }

    public override void ProcessCommandData()
    {
        _characterName = commandData.GetParam("CharacterName");
        _foodId = commandData.GetIntParam("FoodId");
    }
}
