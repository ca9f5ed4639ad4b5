/*
 * Manages the repair stages of a map item, each a MapItemRepairComponent, with at most one stage
 * marked active by index. SetRepairState shows the chosen stage, hides the others and moves the
 * active stage's visuals into the input register, so only those respond to touch. PreProcess must
 * run before Start, since it finds or adds the register that Start subscribes to. It also marks
 * stage 0 active when that stage's object is active in the scene.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using RSG;
using UnityEngine;
using Zenject;
using com.calnero.sounds;

public class MapItemRepairController : MonoBehaviour
{
    [SerializeField]
    MapItemVisualController _mainController;
    [SerializeField]
    List<MapItemRepairComponent> _repairStateList;
    /// <summary>
    /// Index into _repairStateList of the stage whose visuals are registered for input; -1 means
    /// none.
    /// </summary>
    [SerializeField]
    int _activeRepairIndex = -1;
    [SerializeField]
    InteractionItemRegister _itemInteractionRegister;
    [Inject]
    ItemInteractionManager _itemInteractionManager;
    [Inject]
    private SoundManager _soundManager;

    protected void Start()
    {
        SubscribeInteraction();
    }

    void SubscribeInteraction()
    {
        _itemInteractionRegister.OnPressed += OnPressed;
        _itemInteractionRegister.OnHoldEnd += OnHoldEnd;
        _itemInteractionManager.Register(_itemInteractionRegister);
    }

    void OnPressed(ItemVisualBase item)
    {
        if (!ItemInteractionVisualHelper.IsInteractable(_mainController.ItemTemplateName))
        {
            return;
        }
        ItemInteractionVisualHelper.OnPress(item);
        _soundManager.PlaySound("9", false);
    }

    /// <summary>
    /// On a finished hold, replays the press effect on every visual of the active stage. The list
    /// is indexed with _activeRepairIndex, so a stage must be active.
    /// </summary>
    private void OnHoldEnd(ItemVisualBase item)
    {
        if(item == null)
        {
            return;
        }
        if (!ItemInteractionVisualHelper.IsInteractable(_mainController.ItemTemplateName))
        {
            return;
        }

        foreach (var v in _repairStateList[_activeRepairIndex].GetVisualList())
        {
            ItemInteractionVisualHelper.OnPress(v);
        }
    }

    /// <summary>
    /// Example: with three stages and repairIndex 1, stage 1 is shown and stages 0 and 2 are
    /// hidden. If stage 0 was active, its visuals leave the register and stage 1's join it. The
    /// register changes only when the index changes, so repeating the same index adds nothing
    /// twice.
    /// </summary>
    public IPromise SetRepairState(int repairIndex, bool instant)
    {
        if (!ItemInteractionVisualHelper.IsAnimatable(_mainController.ItemTemplateName))
        {
            instant = true;
        }
        var promiseList = new List<IPromise>();
        for (int i = 0; i < _repairStateList.Count; i++)
        {
            if (i == repairIndex)
            {
                promiseList.Add(_repairStateList[i].SetVisualState(true, instant));
            }
            else
            {
                promiseList.Add(_repairStateList[i].SetVisualState(false, instant));
            }
        }

        if (_activeRepairIndex != repairIndex)
        {
            if (_activeRepairIndex >= 0)
            {
                _itemInteractionRegister.RemoveItems(_repairStateList[_activeRepairIndex].GetVisualList());
            }
            _itemInteractionRegister.AddItems(_repairStateList[repairIndex].GetVisualList());
        }
        _activeRepairIndex = repairIndex;

        return Promise.All(promiseList);
    }

    /// <summary>
    /// Ending the repair hides every stage; the active index and registered items are left
    /// unchanged.
    /// </summary>
    public IPromise CompleteRepairState(bool instant)
    {
        var promise = SetVisualState(false, instant);
        return promise;
    }

    /// <summary>
    /// Sets all stages to the same state. A null stage list resolves at once.
    /// </summary>
    public IPromise SetVisualState(bool visible, bool instant)
    {
        if (!ItemInteractionVisualHelper.IsAnimatable(_mainController.ItemTemplateName))
        {
            instant = true;
        }
        if (_repairStateList != null)
        {
            var promiseList = new List<IPromise>();
            for (int i = 0; i < _repairStateList.Count; i++)
            {
                promiseList.Add(_repairStateList[i].SetVisualState(visible, instant));
            }
            return Promise.All(promiseList);
        }
        return Promise.Resolved();
    }

    /// <summary>
    /// Locator groups come only from the active stage, and only from those reporting active.
    /// </summary>
    public List<MapLocatorGroupComponent> GetLocators()
    {
        var list = new List<MapLocatorGroupComponent>();
        if (_activeRepairIndex > -1)
        {
            foreach (var itemVisual in _repairStateList[_activeRepairIndex].GetVisualList())
            {
                if (itemVisual.LocatorGroup != null && itemVisual.LocatorGroup.IsActive())
                {
                    list.Add(itemVisual.LocatorGroup);
                }
            }
        }
        return list;
    }

    /// <summary>
    /// Stage order follows the order GetComponentsInChildren returns, so index 0 is the first stage
    /// found. Reading element 0 needs at least one stage under this object.
    /// </summary>
    public void PreProcess(MapItemVisualController mainController)
    {
        _mainController = mainController;
        _repairStateList = gameObject.GetComponentsInChildren<MapItemRepairComponent>(true).ToList();
        foreach (var v in _repairStateList)
        {
            v.PreProcess();
        }

        if (_repairStateList[0].gameObject.activeInHierarchy)
        {
            _activeRepairIndex = 0;
        }
        _itemInteractionRegister = GetComponent<InteractionItemRegister>();
        if (_itemInteractionRegister == null)
        {
            _itemInteractionRegister = gameObject.AddComponent<InteractionItemRegister>();
        }
        _itemInteractionRegister.mainController = _mainController;
        // Clears any items left in the register before adding the active stage's visuals.
        _itemInteractionRegister.RemoveAllItems();
        if (_activeRepairIndex >= 0)
        {
            _itemInteractionRegister.AddItems(_repairStateList[_activeRepairIndex].GetVisualList());
        }
    }
}
