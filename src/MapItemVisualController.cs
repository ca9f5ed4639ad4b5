/*
 * Acts as the hub for one map item's visuals, reaching up to three child controllers: skin, repair
 * stages and base look. PreProcess finds them among child objects, inactive ones included, and
 * passes itself to each so they can read the item's template name and data. The repair and skin
 * methods hide the base before switching. Locator queries go to the first controller present, in
 * the order base, skin, repair.
 */
using System.Collections.Generic;
using DG.Tweening;
using FluxCore;
using FluxCore.Game.Controllers;
using UnityEngine;
using RSG;
using com.calnero.core.objective;

public class MapItemVisualController : MonoBehaviour
{
    public MapItemSkinController SkinController;
    public MapItemRepairController RepairController;
    public MapItemBaseVisualController BaseVisualController;

    ItemData _itemData;
    int _itemId;
    TimedQuestMapIndicator _timedQuestMapIndicator;

    public string ItemTemplateName
    {
        get
        {
            // Falls back to the parent object's name when no item data is set, so a template name
            // is available before SetItemData is called.
            return _itemData != null ? _itemData.templateName : transform.parent.gameObject.name;
        }
    }


    public ItemData GetItemData()
    {
        return _itemData;
    }

    public void SetItemData(ItemData itemData)
    {
        _itemData = itemData;
    }

    /// <summary>
    /// An item counts as skinned only when it has a skin controller with an active index of 0 or
    /// more.
    /// </summary>
    public bool IsSkinnedItem()
    {
        if (SkinController != null)
        {
            return SkinController.ActiveSkinIndex >= 0;
        }
        return false;
    }


    /// <summary>
    /// Only the first non-null controller is asked, so an item with a base controller reports the
    /// base's locators even if it also has skins.
    /// </summary>
    [ContextMenu("GetActiveLocatorGroups")]
    public List<MapLocatorGroupComponent> GetActiveLocatorGroups()
    {
        if (BaseVisualController != null)
        {
            return BaseVisualController.GetLocators();
        }
        if (SkinController != null)
        {
            return SkinController.GetLocators();
        }
        if (RepairController != null)
        {
            return RepairController.GetLocators();
        }
        return new List<MapLocatorGroupComponent>();
    }

    /// <summary>
    /// Returns the first active locator group whose visual is itemBase, or null when none matches.
    /// </summary>
    public MapLocatorGroupComponent GetLastActiveGroupComponent(ItemVisualBase itemBase)
    {
        return GetActiveLocatorGroups().Find(c => c.ItemVisual == itemBase);
    }

    public IPromise SetRepairIndex(int index, bool instant)
    {
        IPromise promise = null;

        // The base is hidden with animation allowed and its promise is not awaited; the returned
        // promise covers only the repair change.
        if (BaseVisualController && BaseVisualController.IsVisible)
        {
            BaseVisualController.SetVisualState(false, false);
        }
        promise = RepairController.SetRepairState(index, instant);

        return promise;
    }

    public IPromise CompleteRepair(bool instant)
    {
        IPromise promise = null;

        if (BaseVisualController && BaseVisualController.IsVisible)
        {
            BaseVisualController.SetVisualState(false, false);
        }
        promise = RepairController.CompleteRepairState(instant);

        return promise;
    }

    public IPromise SetSkin(int index, bool instant)
    {
        IPromise promise = null;

        // Unlike the repair path, the base is hidden whether or not it is currently visible.
        if (BaseVisualController)
        {
            BaseVisualController.SetVisualState(false, false);
        }
        promise = SkinController.SetSkin(index, instant);

        return promise;
    }

    public void SetSkinData(int index)
    {
        if (BaseVisualController)
        {
            BaseVisualController.SetVisualState(false, false);
        }
        SkinController.SetSkinData(index);
    }

    /// <summary>
    /// Returns null when there is no base controller, after logging an error built from the item
    /// data.
    /// </summary>
    public IPromise SetBase(bool visible, bool instant)
    {
        IPromise promise = null;

        if (BaseVisualController)
        {
            promise = BaseVisualController.SetVisualState(visible, instant);
        }
        else
        {
            Debug.LogError(_itemData.templateName + " doesn't have a base controller. " + _itemData.id);
        }

        return promise;
    }

    /// <summary>
    /// Creates the indicator at most once per item, under the object named WorldCanvas.
    /// </summary>
    [ContextMenu("Show Indicator")]
    public void ShowIndicator(ActiveTask activeTask)
    {
        if (_timedQuestMapIndicator != null)
        {
            return;
        }

        var worldCanvas = GameObject.Find("WorldCanvas");
        var resPrefab = Resources.Load<TimedQuestMapIndicator>("TimedQuestMapIndicator");
        _timedQuestMapIndicator = Instantiate<TimedQuestMapIndicator>(resPrefab, worldCanvas.transform);
        _timedQuestMapIndicator.SetTask(activeTask);
        var bounds = gameObject.GetMaxBoundsByCollider();
        var posy = bounds.center;

        // Moves from the bounds center down to the bottom, then up 95% of the full height.
        // Example: center y 5 and extent 2 give 5-2 = 3, then 3+4*0.95 = 6.8, just below the top
        // at 7.
        posy.y -= bounds.extents.y;
        posy.y += bounds.extents.y * 2f * 0.95f;
        _timedQuestMapIndicator.transform.position = posy;
    }

    /// <summary>
    /// The children's PreProcess runs only after all three are found; each child then sets up its
    /// own input register.
    /// </summary>
    public void PreProcess()
    {
        SkinController = gameObject.GetComponentInChildren<MapItemSkinController>(true);
        RepairController = gameObject.GetComponentInChildren<MapItemRepairController>(true);
        BaseVisualController = gameObject.GetComponentInChildren<MapItemBaseVisualController>(true);
        if (SkinController != null)
        {
            SkinController.PreProcess(this);
        }
        if (RepairController != null)
        {
            RepairController.PreProcess(this);
        }
        if (BaseVisualController != null)
        {
            BaseVisualController.PreProcess(this);
        }
    }
}
