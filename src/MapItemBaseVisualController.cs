/*
 * Drives the base look of a map item: it shows or hides a set of child visuals, keeps them
 * registered for touch input only while visible, and reacts to presses and ended holds. PreProcess
 * runs first to gather the child visuals and to find or add the input register. Start then
 * subscribes to the register's events and hands the register to the interaction manager.
 * SetVisualState switches every child visual together and returns one promise that settles when
 * all of them do.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using FluxCore;
using FluxCore.Game;
using FluxCore.Game.Controllers;
using RSG;
using UnityEngine;
using UnityEngine.Serialization;
using Zenject;
using UnityEngine.EventSystems;
using com.calnero.sounds;
using com.calnero.localization;
using Firebase.Analytics;
using System.Linq;

public class MapItemBaseVisualController : MonoBehaviour
{
    /// <summary>
    /// Serialized visibility flag. GetLocators reads it, and PreProcess sets it to true when the
    /// object is active.
    /// </summary>
    [SerializeField]
    [FormerlySerializedAs("_visualState")]
    bool _visible;
    [SerializeField]
    MapItemVisualController _mainController;
    [SerializeField]
    InteractionItemRegister _itemInteractionRegister;
    /// <summary>
    /// Filled by PreProcess with every ItemVisualBase below this object, inactive ones included.
    /// </summary>
    [SerializeField]
    List<ItemVisualBase> _itemVisualList = new List<ItemVisualBase>();
    [Inject]
    ItemInteractionManager _itemInteractionManager;
    [Inject]
    private SoundManager _soundManager;
    [Inject]
    private LocalizationManager _localizationManager;
    [Inject]
    UITweenHelper _uiTweenHelper;

    public bool IsVisible
    {
        get
        {
            return _visible;
        }
        set
        {
            _visible = value;
        }
    }

    protected void Start()
    {
        SubscribeInteraction();
    }

    /// <summary>
    /// Relies on PreProcess having set _itemInteractionRegister, since the subscriptions go through
    /// that reference.
    /// </summary>
    void SubscribeInteraction()
    {
        _itemInteractionRegister.OnPressed += OnPressed;
        _itemInteractionRegister.OnHoldEnd += OnHoldEnd;
        _itemInteractionManager.Register(_itemInteractionRegister);
    }

    /// <summary>
    /// Gives press feedback on the touched visual and plays a sound, unless the helper rules out
    /// interaction for this item's template.
    /// </summary>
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
    /// When a hold ends on a visual of an interactable item, shows a localized floating notice at
    /// that visual's screen position and replays the press effect on every base visual.
    /// </summary>
    private void OnHoldEnd(ItemVisualBase item)
    {
        if (item == null)
        {
            return;
        }
        if (!ItemInteractionVisualHelper.IsInteractable(_mainController.ItemTemplateName))
        {
            return;
        }

        _uiTweenHelper.CreateUITextTween(UITweenHelper.Type.NotSkinnableItem, Camera.main.WorldToScreenPoint(item.gameObject.transform.position), _localizationManager.GetLocalizedString("ui.tween.itemNotSkinnable"), 125, 0.7f);

        foreach (var v in _itemVisualList)
        {
            ItemInteractionVisualHelper.OnPress(v);
        }
    }

    /// <summary>
    /// The object is turned on first so visuals can animate while showing. It is set to the final
    /// state only after all visuals finish, so a hide plays out before the object disappears. Items
    /// whose template is not animatable always switch instantly, and an empty visual list resolves
    /// at once.
    /// </summary>
    public IPromise SetVisualState(bool visible, bool instant)
    {
        if (visible)
        {
            gameObject.SetActive(true);
        }
        if (!ItemInteractionVisualHelper.IsAnimatable(_mainController.ItemTemplateName))
        {
            instant = true;
        }
        IsVisible = visible;
        SetInteraction(visible);
        var promiseList = new List<IPromise>();
        for (int i = 0; i < _itemVisualList.Count; i++)
        {
            promiseList.Add(_itemVisualList[i].SetVisualState(visible, instant));
        }

        return Promise.All(promiseList).Then(() =>
        {
            gameObject.SetActive(visible);
        });
    }

    /// <summary>
    /// Adds or removes the visuals from the input register so only a visible base can be touched.
    /// Does nothing when no register is set.
    /// </summary>
    void SetInteraction(bool value)
    {
        if (_itemInteractionRegister == null)
        {
            return;
        }
        if (value)
        {
            _itemInteractionRegister.AddItems(_itemVisualList);
        }
        else
        {
            _itemInteractionRegister.RemoveItems(_itemVisualList);
        }
    }

    /// <summary>
    /// Returns the active locator groups of the base visuals, or an empty list while the base is
    /// hidden.
    /// </summary>
    public List<MapLocatorGroupComponent> GetLocators()
    {
        var list = new List<MapLocatorGroupComponent>();
        if (_visible)
        {
            foreach (var itemBase in _itemVisualList)
            {
                if (itemBase.LocatorGroup != null && itemBase.LocatorGroup.IsActive())
                {
                    list.Add(itemBase.LocatorGroup);
                }
            }
        }
        return list;
    }

    /// <summary>
    /// Collects the child visuals and prepares the register. Items it held are cleared, then the
    /// visuals are added back only if the base is visible. An inactive object leaves IsVisible at
    /// its serialized value.
    /// </summary>
    public void PreProcess(MapItemVisualController mainController)
    {
        _mainController = mainController;
        _itemVisualList = gameObject.GetComponentsInChildren<ItemVisualBase>(true).ToList();

        if (gameObject.activeSelf)
        {
            IsVisible = true;
        }

        _itemInteractionRegister = GetComponent<InteractionItemRegister>();
        if (_itemInteractionRegister == null)
        {
            _itemInteractionRegister = gameObject.AddComponent<InteractionItemRegister>();
        }
        _itemInteractionRegister.mainController = _mainController;
        _itemInteractionRegister.RemoveAllItems();
        if (IsVisible)
        {
            _itemInteractionRegister.AddItems(_itemVisualList);
        }
    }
}
