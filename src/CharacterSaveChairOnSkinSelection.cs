/*
 * Keeps a seated character on a seat of the same map item across skin selection. When selection
 * begins, it hides the character and remembers the MapItemVisualController above its current
 * locator if that locator has a sit spot. When selection ends, it shows the character again and,
 * if the current locator's object is no longer active in the hierarchy, seats it at a random
 * active locator group of the remembered item. Signals that arrive while a cutscene plays are
 * ignored.
 */
using UnityEngine;
using Zenject;

public class CharacterSaveChairOnSkinSelection : MonoBehaviour
{
    [Inject]
    private SignalBus _signalBus;
    private Character _character;
    private CharacterAI _ai;

    private MapItemVisualController _itemCache;

    private void Awake()
    {
        _character = GetComponent<Character>();
        _ai = GetComponent<CharacterAI>();
    }

    private void Start()
    {
        _signalBus.Subscribe<SkinSelectionSignal>(OnSkinSelection);
    }

    private void OnSkinSelection(SkinSelectionSignal skinSelectionSignal)
    {
        if (!skinSelectionSignal.IsCutscenePlaying)
        {
            if (skinSelectionSignal.IsInSelectionMode)
            {
                OnSkinSelectionBegin();
            }
            else
            {
                OnSkinSelectionEnd();
            }
        }
    }

    public void OnSkinSelectionBegin()
    {
        _character.Hide();
        // Cleared first, so a character that was not seated is not reseated at the end.
        _itemCache = null;
        MapLocatorGroupComponent current = _ai.GetCurrentLocator();
        if (current!=null && current.HasSitLocator())
        {
            _itemCache = current.GetComponentInParent<MapItemVisualController>();
        }
    }

    public void OnSkinSelectionEnd()
    {
        _character.Show();
        var current = _ai.GetCurrentLocator();
        // Reseats only when a seat item was cached and the current locator has been deactivated.
        if (_itemCache!=null && !current.gameObject.activeInHierarchy)
        {
            var randLoc = _itemCache.GetActiveLocatorGroups().GetRandomElement();
            _ai.SetCurrentLocator(randLoc);
            var sitLocator = randLoc.GetSitLocator();
            _character.ChangeSeat(sitLocator.transform.position, sitLocator.transform.eulerAngles);
        }
    }

    private void OnDestroy()
    {
        // Unsubscribes only if the bus was injected.
        if (_signalBus != null)
        {
            _signalBus.TryUnsubscribe<SkinSelectionSignal>(OnSkinSelection);
        }
    }
}
