/*
 * Ties a Character to seat and dish locators and to game signals. SetCurrentLocator reserves a
 * locator group for this character and releases the previous one, InstantSit and
 * MoveToLocatorForSit seat it there, and RemoveCurrentLocator frees both the group and any dish
 * claimed by PutDish. Item clicks, cutscene and skin-selection signals go to virtual handlers that
 * subclasses override; Stand and IsSitting read the current group.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using Zenject;

public class CharacterAI : MonoBehaviour
{
    /// <summary>
    /// When set, item clicks are forwarded to OnItemClick; OnDestroy unsubscribes only under the
    /// same flag.
    /// </summary>
    [SerializeField] private bool ListenClickEvents;

    [Inject] private SignalBus _signalBus;
    [Inject] private ItemInteractionManager _itemInteractionManager;

    [Inject] protected CutsceneManager cutsceneManager;

    /// <summary>
    /// Dish claimed by PutDish and released in RemoveCurrentLocator.
    /// </summary>
    private ItemDishLocator _dishLocator;
    private MapLocatorGroupComponent _currentLocator;

    protected Character Character;

    protected void Awake()
    {
        Character = GetComponent<Character>();
    }

    protected void Start()
    {
        if (ListenClickEvents)
            _itemInteractionManager.interactionSignal += OnItemClick;

        _signalBus.Subscribe<CutsceneSignal>(OnCutscene);
        _signalBus.Subscribe<SkinSelectionSignal>(OnSkinSelection);
    }

    private void OnItemClick(ItemInteractionData obj)
    {
        // Resolves the clicked item to the group component of its last active visual and forwards
        // it to the virtual overload.
        OnItemClick(obj.itemRegister.mainController.GetLastActiveGroupComponent(obj.itemRegister.lastActiveVisual));
    }

    protected virtual void OnItemClick(MapLocatorGroupComponent clickedLocator)
    {
    }

    protected virtual void OnSkinSelection(SkinSelectionSignal skinSelectionSignal)
    {
    }

    protected virtual void OnCutscene(CutsceneSignal cutsceneSignal)
    {
    }

    public bool IsSitting()
    {
        // True only if the current group has a sit locator occupied by this character.
        return _currentLocator != null && _currentLocator.HasSitLocator() && _currentLocator.GetSitLocator().GetCharacter() == Character;
    }

    public void Stand()
    {
        // Needs a current group with a sit locator; the character stands at that locator's
        // position, then the group is released.
        Character.Stand(GetCurrentLocator().GetSitLocator().transform.position);
        RemoveCurrentLocator();
    }

    public bool HasDish()
    {
        return _dishLocator != null;
    }

    /// <summary>
    /// Claims the nearest free dish locator around a point 0.65 below and 0.11 behind the
    /// character, checking colliders within 1.5 units closest first. If none is free, the current
    /// claim stays as it is.
    /// </summary>
    public void PutDish(FoodInfo food)
    {
        Vector3 position = transform.position;
        position -= transform.up * 0.65f;
        position -= transform.forward * 0.11f;

        List<Collider> colliders = new List<Collider>(Physics.OverlapSphere(position, 1.5f));

        colliders = colliders.OrderBy(c => Vector3.Distance(c.transform.position, position)).ToList();

        foreach (Collider collider in colliders)
        {
            ItemDishLocator dishLocator = collider.gameObject.GetComponent<ItemDishLocator>();
            if (dishLocator != null)
            {
                if (!dishLocator.IsReserved())
                {
                    _dishLocator = dishLocator;
                    _dishLocator.Reserve(Character, food);
                    break;
                }
            }
        }
    }

    public void InstantSit(MapLocatorGroupComponent locatorGroup, string sitStateName = "Sit", System.Action callback = null)
    {
        // Reserves the group at once and seats the character on its sit locator without walking.
        SetCurrentLocator(locatorGroup);
        ItemSitMapLocator itemSitMapLocator = locatorGroup.GetSitLocator();
        Character.Sit(itemSitMapLocator.transform.position, itemSitMapLocator.transform.eulerAngles, sitStateName, callback);
    }

    public void MoveToLocatorForSit(MapLocatorGroupComponent locatorGroup, string sitStateName = "Sit", System.Action callback = null)
    {
        // The group is reserved before walking, so it stays held during the walk.
        SetCurrentLocator(locatorGroup);
        ItemPreSitMapLocator itemPreSitMapLocator = locatorGroup.GetPreSitLocator();
        // The callback sits the character whatever reached flag and path status it receives.
        Character.MoveTo(itemPreSitMapLocator.transform, (a, b) =>
        {
            ItemSitMapLocator itemSitMapLocator = locatorGroup.GetSitLocator();
            Character.Sit(itemSitMapLocator.transform.position, itemSitMapLocator.transform.eulerAngles, sitStateName, callback);
        });
    }

    public void SetCurrentLocator(MapLocatorGroupComponent locatorGroup)
    {
        // Releases the previous group's reservations for this character before reserving the new
        // one.
        if (_currentLocator != null)
        {
            _currentLocator.RelaseAll(Character);
        }

        _currentLocator = locatorGroup;
        locatorGroup.ReserveAll(Character);
    }

    public void RemoveCurrentLocator()
    {
        if (_currentLocator != null)
        {
            _currentLocator.RelaseAll(Character);
        }

        _currentLocator = null;

        if (_dishLocator != null)
        {
            _dishLocator.Relase();
            _dishLocator = null;
        }
    }

    public MapLocatorGroupComponent GetCurrentLocator()
    {
        return _currentLocator;
    }

    protected void OnDestroy()
    {
        // Frees group and dish, then detaches from the signals.
        RemoveCurrentLocator();

        if (_dishLocator != null)
        {
            _dishLocator.Relase();
            _dishLocator = null;
        }

        if (ListenClickEvents && _itemInteractionManager != null)
            _itemInteractionManager.interactionSignal -= OnItemClick;
        if (_signalBus != null)
        {
            _signalBus.Unsubscribe<CutsceneSignal>(OnCutscene);
            _signalBus.Unsubscribe<SkinSelectionSignal>(OnSkinSelection);
        }
        StopAllCoroutines();
    }
}
