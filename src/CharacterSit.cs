/*
 * Seats a character at a placed map item. Each run path looks up the item's visual controller,
 * takes the first active locator group that is not reserved, and hands it to the character's
 * CharacterAI. Execute either walks the character there or, with the optional Instant flag, sits
 * it in place. Skip clears the character's current locator before sitting it instantly.
 */
using UnityEngine;
using Zenject;
using com.calnero.puzzlecafe;

public class CharacterSit : CutsceneCommand
{
    [Inject] private CharacterManager _characterManager;
    [Inject] private AreaLoader _areaLoader;
    [Inject] private ItemDataManager _itemDataManager;

    private string _characterName;
    private int _itemId;
    private bool _instant;

    public override void Execute()
    {
        // Find returns the first active group whose IsReserved is false, in list order.
        MapLocatorGroupComponent itemLocatorGroup = _areaLoader.GetItem(_itemDataManager.GetItemById(_itemId)).VisualController.GetActiveLocatorGroups().Find(group => group.IsReserved() == false);

        var character = _characterManager.CreateOrGetCharacter(_characterName);
        if (character.gameObject.TryGetComponent<CharacterAI>(out var ai))
        {
            if (_instant)
            {
                // The character stays hidden while InstantSit places it and is shown again just
                // before the step completes.
                character.Hide();
                ai.InstantSit(itemLocatorGroup,"Sit", () => {
                    character.Show();
                    Complete();
                });
            }
            else
            {
                ai.MoveToLocatorForSit(itemLocatorGroup, "Sit", () => Complete());
            }
        }
        else
        {
            Debug.LogError(character + " cant sit.");
        }

    }

    public override void ExecuteInstant()
    {
        MapLocatorGroupComponent itemLocatorGroup = _areaLoader.GetItem(_itemDataManager.GetItemById(_itemId)).VisualController.GetActiveLocatorGroups().Find(group => group.IsReserved() == false);

        var character = _characterManager.CreateOrGetCharacter(_characterName);
        if (character.gameObject.TryGetComponent<CharacterAI>(out var ai))
        {
            ai.InstantSit(itemLocatorGroup, "Sit", () => Complete());
        }
    }

    public override void Skip()
    {
        Character character = _characterManager.CreateOrGetCharacter(_characterName);
        // Reset and RemoveCurrentLocator both run before ExecuteInstant picks a locator group and
        // sits the character.
        character.Reset(true);

        if (character.gameObject.TryGetComponent<CharacterAI>(out var ai))
        {
            ai.RemoveCurrentLocator();
        }

        ExecuteInstant();
    }

    public override void ProcessCommandData()
    {
        _characterName = commandData.GetParam("CharacterName");
        _itemId = commandData.GetIntParam("ItemId");
        // Instant is optional and defaults to false, which makes Execute walk the character to the
        // seat.
        _instant = commandData.GetOptionalBoolParam("Instant",false);
    }
}
