/*
 * Controls which skin of a map item is shown and handles touch input on it, including a
 * press-and-hold that opens skin selection. Skins are MapItemSkinComponent children, one of them
 * active by index. SetSkin shows that skin and hides the rest, while SetSkinData moves its visuals
 * into the input register. A hold starts an arrow animation above the finger; once the arrow
 * finishes, the skin visuals react, an action is logged and skin selection starts. Ending or
 * aborting the hold destroys the arrow. PreProcess must run before Start so the register exists
 * when Start subscribes.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using FluxCore;
using RSG;
using UnityEngine;
using Zenject;
using com.calnero.sounds;

public class MapItemSkinController : MonoBehaviour
{
    [SerializeField]
    MapItemVisualController _mainController;
    [SerializeField]
    List<MapItemSkinComponent> _skinList;
    /// <summary>
    /// Index of the shown skin in _skinList. It stays -1 until SetSkinData sets one, and
    /// IsSkinnedItem reads it through ActiveSkinIndex.
    /// </summary>
    [SerializeField]
    int _activeSkinIndex = -1;
    [SerializeField]
    InteractionItemRegister _itemInteractionRegister;
    [Inject]
    ItemInteractionManager _itemInteractionManager;
    [Inject]
    private SoundManager _soundManager;
    [Inject]
    LogManager _logManager;
    [Inject]
    SkinSelectionUIHelper _skinSelectionUIHelper;
    [Inject]
    SkinSelectionHelper _skinSelectionHelper;
    [Inject(Id = "MainUI")]
    Canvas _canvas;

    /// <summary>
    /// Arrow of the hold in progress; null when no hold animation is running.
    /// </summary>
    private ItemHoldArrowController _holdArrowController;
    /// <summary>
    /// Static, so the prefab is loaded from Resources once and shared by all instances.
    /// </summary>
    private static ItemHoldArrowController HoldArrowPrefab;
    /// <summary>
    /// Used as half the touch size when the device reports no touch radius.
    /// </summary>
    private const float FallbackTouchSize = 30f;

    public ItemData ItemData { get { return _mainController.GetItemData(); } }
    public int ActiveSkinIndex { get { return _activeSkinIndex; } }

    protected void Start()
    {
        SubscribeInteraction();
    }

    void SubscribeInteraction()
    {
        _itemInteractionRegister.OnPressed += OnPressed;
        _itemInteractionRegister.OnHoldStart += OnHoldStart;
        _itemInteractionRegister.OnHoldEnd += OnHoldEnd;
        _itemInteractionRegister.OnHoldAborted += OnHoldAborted;
        _itemInteractionManager.Register(_itemInteractionRegister);
    }


    /// <summary>
    /// During skin selection, a press only updates the selection, with press feedback on all
    /// visuals of the active skin if the item is interactable. Outside selection it behaves like a
    /// normal press with sound.
    /// </summary>
    void OnPressed(ItemVisualBase item)
    {
        if (_skinSelectionHelper.IsInSelection())
        {
            if (ItemInteractionVisualHelper.IsInteractable(_mainController.ItemTemplateName))
            {
                OnPressAllSkinVisuals();
            }
            _skinSelectionUIHelper.UpdateSkinSelection(this);
        }
        else
        {
            if (!ItemInteractionVisualHelper.IsInteractable(_mainController.ItemTemplateName))
            {
                return;
            }
            ItemInteractionVisualHelper.OnPress(item);
            _soundManager.PlaySound("9", false);
        }
    }

    /// <summary>
    /// The arrow is ended before any check, so releasing the hold always removes it. The remaining
    /// checks lead to no further action.
    /// </summary>
    private void OnHoldEnd(ItemVisualBase item)
    {
        if (_holdArrowController != null)
        {
            _holdArrowController.EndAnimation();
        }
        if (item == null)
        {
            return;
        }
        if (!ItemInteractionVisualHelper.IsInteractable(_mainController.ItemTemplateName))
        {
            return;
        }
    }

    private void OnHoldAborted(ItemVisualBase item)
    {
        if (_holdArrowController != null)
        {
            _holdArrowController.EndAnimation();
        }
    }

    /// <summary>
    /// Places the arrow above the first touch, or below it when it would pass the top of the
    /// screen. Example: touch at y 1000, radius 0 so half size 30, arrow height 100, screen height
    /// 1080. Since 1000+30+100 exceeds 1080, posY = 1000-30-50 = 920.
    /// </summary>
    private void OnHoldStart(ItemVisualBase item)
    {
        if (_skinSelectionHelper.IsInSelection())
        {
            return;
        }

        if (HoldArrowPrefab == null)
        {
            HoldArrowPrefab = Resources.Load<ItemHoldArrowController>("Prefabs/MapUI/ItemHoldArrow");
        }

        _holdArrowController = MonoBehaviour.Instantiate(HoldArrowPrefab, _canvas.transform);
        var first = InputHelper.GetTouch(0);
        float posY;
        var halfTouchSize = first.radius > 0f? first.radius : FallbackTouchSize;
        if (first.position.y + halfTouchSize + (_holdArrowController.transform as RectTransform).rect.height > Screen.height)
        {
            posY = first.position.y - halfTouchSize - (_holdArrowController.transform as RectTransform).rect.height / 2f;
        }
        else
        {
            posY = first.position.y + halfTouchSize + (_holdArrowController.transform as RectTransform).rect.height / 2f;
        }
        _holdArrowController.transform.position = new Vector3(first.position.x, posY, 0);
        // Once the arrow has fully faded in, the hold counts as complete. The skin visuals react,
        // the arrow is removed and cleared, the action is logged with the item id, and skin
        // selection begins for this controller.
        _holdArrowController.StartAnimation().Then(() =>
        {
            if (ItemInteractionVisualHelper.IsInteractable(_mainController.ItemTemplateName))
            {
                OnPressAllSkinVisuals();
            }
            _holdArrowController.EndAnimation();
            _holdArrowController = null;
            _logManager.logAction(200302, ItemData.id);
            _skinSelectionUIHelper.StartSkinSelection(this);
        });

    }

    /// <summary>
    /// Needs a valid _activeSkinIndex. Replays press feedback on each visual of the shown skin.
    /// </summary>
    private void OnPressAllSkinVisuals()
    {
        foreach (var v in _skinList[_activeSkinIndex].GetVisualList())
        {
            ItemInteractionVisualHelper.OnPress(v);
        }
    }

    /// <summary>
    /// Non-animatable items skip the animation and are set straight to the active skin, which shows
    /// it even when appear is false.
    /// </summary>
    public IPromise AppearDisappear(bool appear)
    {
        if (!ItemInteractionVisualHelper.IsAnimatable(_mainController.ItemTemplateName))
        {
            return SetSkin(_activeSkinIndex, true);
        }
        return _skinList[_activeSkinIndex].AppearDisappear(appear);
    }

    /// <summary>
    /// Shows the skin at skinIndex, hides every other skin, then updates the registered input
    /// items. Non-animatable templates always switch instantly.
    /// </summary>
    public IPromise SetSkin(int skinIndex, bool instant)
    {
        if (!ItemInteractionVisualHelper.IsAnimatable(_mainController.ItemTemplateName))
        {
            instant = true;
        }
        var promiseList = new List<IPromise>();
        for (int i = 0; i < _skinList.Count; i++)
        {
            if (i == skinIndex)
            {
                promiseList.Add(_skinList[i].SetVisualState(true, instant));
            }
            else
            {
                promiseList.Add(_skinList[i].SetVisualState(false, instant));
            }
        }

        SetSkinData(skinIndex);

        return Promise.All(promiseList);
    }

    /// <summary>
    /// Updates input items and the index only, without touching visuals. Example: moving from skin
    /// 0 to skin 2 removes skin 0's visuals from the register and adds skin 2's; passing the
    /// current index changes nothing.
    /// </summary>
    public void SetSkinData(int skinIndex)
    {
        if (_activeSkinIndex != skinIndex)
        {
            if (_activeSkinIndex >= 0)
            {
                _itemInteractionRegister.RemoveItems(_skinList[_activeSkinIndex].GetVisualList());
            }
            _itemInteractionRegister.AddItems(_skinList[skinIndex].GetVisualList());
        }
        _activeSkinIndex = skinIndex;
    }
    #region Locators

    /// <summary>
    /// Returns only the locator groups of the shown skin that report active, and none when no skin
    /// is active.
    /// </summary>
    public List<MapLocatorGroupComponent> GetLocators()
    {
        var list = new List<MapLocatorGroupComponent>();
        if (_activeSkinIndex > -1)
        {
            foreach (var itemVisual in _skinList[_activeSkinIndex].GetVisualList())
            {
                if (itemVisual.LocatorGroup != null && itemVisual.LocatorGroup.IsActive())
                {
                    list.Add(itemVisual.LocatorGroup);
                }
            }
        }
        return list;
    }

    #endregion Locators

    /// <summary>
    /// _activeSkinIndex is not reset here, so its serialized value decides which skin's visuals get
    /// registered.
    /// </summary>
    public void PreProcess(MapItemVisualController mainController)
    {
        _mainController = mainController;
        _skinList = gameObject.GetComponentsInChildren<MapItemSkinComponent>(true).ToList();

        foreach (var v in _skinList)
        {
            v.PreProcess();
        }

        _itemInteractionRegister = GetComponent<InteractionItemRegister>();
        if (_itemInteractionRegister == null)
        {
            _itemInteractionRegister = gameObject.AddComponent<InteractionItemRegister>();
        }
        _itemInteractionRegister.mainController = _mainController;
        _itemInteractionRegister.RemoveAllItems();
        if (_activeSkinIndex >= 0)
        {
            _itemInteractionRegister.AddItems(_skinList[_activeSkinIndex].GetVisualList());
        }
    }
}
