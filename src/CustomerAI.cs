/*
 * Drives a customer linked to a table. Init must run before Start. Start either places the
 * customer straight into an action (startSitting) or walks it to a locator chosen through the
 * table. The action is sitting if the locator has a sit spot, otherwise standing. Either way, the
 * customer waits until the table allows standing and no cutscene runs, then walks to a random
 * spawn locator and is destroyed through CustomerManager. _state records the phase and decides
 * what cutscenes and destruction do.
 */
using System.Collections;
using System.Collections.Generic;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.AI;
using Zenject;

using Random = UnityEngine.Random;

[RequireComponent(typeof(Character))]
public class CustomerAI : CharacterAI
{
    public enum State
    {
        Nothing,
        Waiting,
        MovingATarget,
        ItemStandAction,
        /// <summary>
        /// Only this state makes OnCutscene spare the customer and makes OnDestroy release the
        /// table seat.
        /// </summary>
        ItemSitAction,

        ItemlessAction,

        Exiting,
    }

    [Inject] private LocatorLoader _locatorLoader;
    [Inject] private CustomerManager _customerManager;
    [Inject] private SeatingManager _seatingManager;
    [Inject] private FoodManager _foodManager;
    [Inject] private GameConfigurationManager _configManager;

    /// <summary>
    /// Spawn locator groups, used here only as exit points; fetched in Start, so Exit needs Start
    /// to have run.
    /// </summary>
    private List<MapLocatorGroupComponent> SpawnLocators;

    private Table _table;

    private State _state;
    private bool _startInAction;

    private void Awake()
    {
        base.Awake();
    }

    private void Start()
    {
        base.Start();
        SpawnLocators = _locatorLoader.GetLocatorGroupList(1, LocatorTypeDefinitions.LocatorGroupTypes.AISpawnLocators);

        if (_startInAction)
        {
            StartInAction();
        }
        else
        {
            Work();
        }
    }

    /// <summary>
    /// Must be called before Start; startSitting skips the walk, and the table is used for every
    /// locator choice and sit/stand check.
    /// </summary>
    public void Init(bool startSitting, Table table)
    {
        _table = table;
        this._startInAction = startSitting;
    }

    private void Work()
    {
        _state = State.Nothing;
        FindAnAction();
    }

    private void StartInAction()
    {
        MapLocatorGroupComponent target = FindItemTarget();
        // Unity's bool conversion counts a missing or destroyed locator as false.
        if (target)
        {
            DecideItemAction(target);
        }
        else
        {
            Debug.LogError(this.name + " has no suitable chair for StartInAction " + _table.name);
            // With no free locator, a customer started in action is removed at once instead of
            // retrying.
            _customerManager.DestroyCustomer(Character);
        }
        
    }

    private void Exit()
    {
        _state = State.Exiting;
        RemoveCurrentLocator();
        Transform randomExit = SpawnLocators.GetRandomElement().transform;

        Character.MoveTo(randomExit, (finished, status) =>
        {
            // The customer is destroyed whether or not the move finished.
            _customerManager.DestroyCustomer(Character);
        });
    }

    protected override void OnCutscene(CutsceneSignal cutsceneSignal)
    {
        // Any cutscene signal, started or ended, removes customers that are not sitting.
        if (_state != State.ItemSitAction)
        {
            _customerManager.DestroyCustomer(Character);
        }
    }

    protected override void OnSkinSelection(SkinSelectionSignal skinSelectionSignal)
    {
        // Skin selection removes every customer, whatever the signal says.
        _customerManager.DestroyCustomer(Character);
    }

    private void FindAnAction()
    {
        MapLocatorGroupComponent target = FindItemTarget();
        bool itemFound = target;
        if (itemFound)
        {
            MoveToItemAction(target);
        }
        else
        {
            Debug.LogError(this.name + " has nothing to do!");
            // With no target, the customer waits one second and then WaitAction calls Work again,
            // so the search repeats each second.
            StartCoroutine(WaitAction(1));
        }
    }

    private void MoveToItemAction(MapLocatorGroupComponent target)
    {
        _state = State.MovingATarget;

        Character.MoveTo(target.GetMoveLocation(), (finished, status) =>
        {
            Debug.Log(this.name + " finished moving to " + target + " " + finished + " " + status);
            // The action is decided even if the move did not finish.
            DecideItemAction(target);
        });
    }

    private void DecideItemAction(MapLocatorGroupComponent targetWithItem)
    {
        // A sit spot takes precedence over a stand spot.
        if (targetWithItem.HasSitLocator())
        {
            StartCoroutine(ItemSitAction(targetWithItem));
        }
        else if (targetWithItem.HasStandLocator())
        {
            StartCoroutine(ItemStandAction(targetWithItem));
        }
        else
        {
            Debug.LogError(targetWithItem + " has no suitable locator.");
            // With neither spot, the customer waits one second and then leaves.
            StartCoroutine(WaitAction(1, () => {
                Exit();
            }));
        }
    }

    public IEnumerator ItemSitAction(MapLocatorGroupComponent targetWithItem)
    {
        _state = State.ItemSitAction;
        ItemSitMapLocator locator = targetWithItem.GetSitLocator();

        Character.Sit(locator.transform.position, locator.transform.rotation.eulerAngles, "Sit"
        , () =>
        {
            // Integer Random.Range excludes the maximum, so the roll is 0 to 98. With a configured
            // 30, rolls 0 to 29 pass, which is 30 of 99 outcomes; the default of 100 always
            // passes. No dish is placed while CustomerManager is paused.
            if (!_customerManager.IsPaused() && Random.Range(0, 99) < _configManager.GetIntConfiguration("Customer.PlaceDishPercentage", 100))
            {
                PutDish(_foodManager.GetRandomUnlockedFood());
            }

            _table.OnSit();
        });

        // The customer stays seated at least one second, then until the table allows standing and
        // no cutscene is running, plus a random 0 to 1 second.
        yield return new WaitForSeconds(1);
        yield return new WaitUntil(() => _table.CanStand());
        yield return new WaitWhile(() => cutsceneManager.IsAnyCutsceneRunning());
        yield return new WaitForSeconds(Random.Range(0, 1f));

        Stand();
        _table.OnStand();

        // Leaving ItemSitAction after OnStand keeps OnDestroy from calling OnStand a second time.
        _state = State.Waiting;
        yield return new WaitForSeconds(0.5f);
        Exit();
    }

    public IEnumerator ItemStandAction(MapLocatorGroupComponent targetWithItem)
    {
        _state = State.ItemStandAction;
        ItemStandMapLocator locator = targetWithItem.GetItemStandLocator();

        // A customer started in action never walked here, so it is placed on the locator directly.
        if (_startInAction)
        {
            Character.SetPosition(locator.transform.position);
        }

        Character.LookAt(targetWithItem.transform.position);

        string animationName = GetAnimationName(targetWithItem);

        // The action starts at 3 seconds and again at 13 seconds, each time for 5 seconds; leaving
        // waits for that and then for the table and cutscene checks.
        yield return new WaitForSeconds(3);
        Character.PlayAction(animationName, 5f);

        yield return new WaitForSeconds(10f);
        Character.PlayAction(animationName, 5f);

        yield return new WaitUntil(() => _table.CanStand());
        yield return new WaitWhile(() => cutsceneManager.IsAnyCutsceneRunning());
        yield return new WaitForSeconds(Random.Range(0, 1f));

        _state = State.Waiting;
        Exit();
    }

    /// <summary>
    /// Marks the customer Waiting; after waitTime it runs doAfter, or Work when none is given.
    /// </summary>
    private IEnumerator WaitAction(float waitTime, System.Action doAfter = null)
    {
        _state = State.Waiting;
        yield return new WaitForSeconds(waitTime);

        if (doAfter != null)
        {
            doAfter.Invoke();
        }
        else
        {
            Work();
        }
    }

    private MapLocatorGroupComponent FindItemTarget()
    {
        // A found locator becomes the current one immediately, before the customer arrives.
        MapLocatorGroupComponent target = _table.GetSuitableLocator();
        if (target)
        {
            SetCurrentLocator(target);
        }
        return target;
    }

    /// <summary>
    /// Picks the animation from the name of the nearest MapItemBase above the locator; any other
    /// item, or none, gives Clap.
    /// </summary>
    private string GetAnimationName(MapLocatorGroupComponent targetWithItem)
    {
        var parent = targetWithItem.GetComponentInParent<MapItemBase>();
        if (parent != null)
        {
            if (parent.name == "Statue")
            {
                return "WatchingDuck";
            }

            if (parent.name == "Picture02")
            {
                return "DiningHall";
            }
        }

        return "Clap";
    }

    public bool IsInGroup()
    {
        // True when the parent holds at least one other child; SitState reads this to allow the
        // Speak variation.
        return transform.parent.childCount > 1;
    }

    public bool IsMoving()
    {
        return _state == State.MovingATarget;
    }

    private void OnDestroy()
    {
        // Releases the table seat if the customer is destroyed while still sitting.
        if (_state == State.ItemSitAction)
        {
            _table.OnStand();
        }
        base.OnDestroy();
    }
}
