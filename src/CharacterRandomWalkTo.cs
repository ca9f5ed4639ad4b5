/*
 * Sends a character to one locator chosen at random from a configured list, keeping only locators
 * in unlocked areas. ProcessCommandData builds the candidate list from two parallel
 * comma-separated parameters. Execute filters the list, picks one and walks there, and completes
 * at once whenever there is nothing to do.
 */
using System.Collections.Generic;
using UnityEngine;
using Zenject;

public class CharacterRandomWalkTo : CutsceneCommand, IIdleOnlyCommand
{
    [Inject] private LocatorLoader _locatorLoader;
    [Inject] private CharacterManager _characterManager;
    [Inject] private UnlockManager _unlockManager;
    private List<LocatorData> _locators = new List<LocatorData>();
    private string _characterName;

    public override void Execute()
    {
        var character = _characterManager.CreateOrGetCharacter(_characterName);
        // Only locators whose area passes the UnlockType.Area check are candidates; the null check
        // below handles the case where no pick comes back.
        var locatorData = _locators.FindAll(l => _unlockManager.IsUnlocked(UnlockType.Area,l.AreaId)).GetRandomElement();

        if (locatorData != null)
        {
            var locator = _locatorLoader.GetLocator(locatorData.AreaId, locatorData.Name);
            // A missing locator, or one within 0.5 units of the character, needs no walk. For
            // example, a character 0.3 units away completes without moving.
            if (locator && Vector3.Distance(character.transform.position, locator.transform.position) > 0.5f)
            {
                var characterAi = character.GetComponent<CharacterAI>();
                if (characterAi.IsSitting())
                {
                    characterAi.Stand();
                }

                character.MoveTo(locator.transform, (bool a, UnityEngine.AI.NavMeshPathStatus b) =>
                {
                    Complete();
                });
            }
            else
            {
                Complete();
            }
        }
        else
        {
            Complete();
        }
    }

    public override void ProcessCommandData()
    {
        _characterName = commandData.GetParam("CharacterName");
        string locatorAreaIdsStr = commandData.GetParam("LocatorAreaIds").Trim();
        string locatorNamesStr = commandData.GetParam("LocatorNames").Trim();

        // Entries pair up by position: LocatorAreaIds "1, 2" with LocatorNames "Door, Bar" gives
        // (1, Door) and (2, Bar). The loop counts names, so there must be at least as many area
        // ids as names.
        var locatorAreaIds = System.Array.ConvertAll(locatorAreaIdsStr.Split(','), int.Parse);
        var locatorNames = locatorNamesStr.Split(',');

        for(int i =0; i < locatorNames.Length; i++)
        {
            _locators.Add(new LocatorData(locatorAreaIds[i], locatorNames[i].Trim()));
        }
    }
}
