/*
 * Runs the skin picker that opens over a map item or a skin set. SetData picks the mode and
 * remembers the skins active before any change; Start fills the tiles, animates the bar in and
 * listens for item interactions. Clicking a tile previews that skin on the item, or on every item
 * of the set. Confirm buys or unlocks and records it through SkinInfoManager, while Cancel reverts
 * the preview. Every exit goes through StartHideSequence, which animates out, destroys this object
 * and hands control back to the HUD and SkinSelectionHelper.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Zenject;
using System;
using System.Collections.Generic;
using System.Linq;
using RSG;

using com.calnero.managers.inventoryManager;
using com.calnero.managers.exchangeManager;
using com.calnero.sounds;
using com.calnero.managers;
using FluxCore;

public class SkinSelectionUIController : MonoBehaviour
{
    [Inject]
    private SkinSelectionHelper _skinSelectionHelper;
    [Inject]
    private AreaDataManager _areaDataManager;
    [Inject]
    private InventoryManager _inventoryManager;
    [Inject]
    private UITweenHelper _uiTweenHelper;
    [Inject]
    private SoundManager _soundManager;
    [Inject]
    private SkinInfoManager _skinInfoManager;
    [Inject]
    private LogManager _logManager;
    [Inject]
    private HudController _hudController;
    [Inject]
    private ItemInteractionManager _itemInteractionManager;

    public Button cancelButton;
    public Button confirmButton;
    public GameObject selectionBase;
    public List<SkinSelectionSkinItemUIController> skinItemControllerList = new List<SkinSelectionSkinItemUIController>();

    private bool _isInMultipleSkinSetMode; //used when changing skin for building sets
    private SkinSetData _skinSetData;
    private MapItemSkinController _skinController;
    private List<MapItemSkinController> _skinControllerList;
    private List<int> _skinControllerSelectedIndexList; //active skins of the set before make changes
    /// <summary>
    /// Set once hiding starts; the set-mode confirm loop checks it to stop after a failed purchase
    /// has already closed the picker.
    /// </summary>
    private bool _isHiding;
    private bool _isTutorialShown;
    private bool _isInitialized;

    private Vector2 _selectionBasePos;
    private Vector2 _cancelButtonPos;
    private Vector2 _confirmButtonPos;

    private int _skinControllerSelectedIndex = -1; //active skin before make changes
    private int _selectedIndex = -1; //currently selected skin

    protected void Start()
    {
        _itemInteractionManager.interactionSignal += OnItemInteraction;

        // Resting positions are read before any tween moves them; the show and hide animations are
        // measured from these.
        _selectionBasePos = selectionBase.GetComponent<RectTransform>().anchoredPosition;
        _cancelButtonPos = cancelButton.GetComponent<RectTransform>().anchoredPosition;
        _confirmButtonPos = confirmButton.GetComponent<RectTransform>().anchoredPosition;

        cancelButton.onClick.AddListener(OnCancelButtonClick);
        confirmButton.onClick.AddListener(OnConfirmButtonClick);
        foreach (var skin in skinItemControllerList)
        {
            skin.OnSelect += OnSkinItemSelect;
        }

        // SetData may have run before Start, so the tiles are filled here; once _isInitialized is
        // set, later SetData calls refresh on their own.
        RefreshState();
        _isInitialized = true;
        StartShowSequence();
    }

    protected void Update()
    {
        // Escape acts as Cancel only while the cancel button is visible, so it does nothing in set
        // mode or during a free first unlock.
        if (Input.GetKeyDown(KeyCode.Escape) && cancelButton.gameObject.activeSelf)
        {
            cancelButton.onClick.Invoke();
        }
    }

    private void OnItemInteraction(ItemInteractionData interactionData)
    {
        // Interacting with an item that has no skins reverts the preview to the original skin or
        // skins instantly and closes the picker.
        if (interactionData.itemRegister.mainController != null && !interactionData.itemRegister.mainController.IsSkinnedItem())
        {
            if (!_isInMultipleSkinSetMode)
                _skinController.SetSkin(_skinControllerSelectedIndex, true);
            else
                RestoreSkins(0, true);
            StartHideSequence();
        }
    }

    private void OnSkinItemSelect(SkinSelectionSkinItemUIController selected)
    {
        CheckTutorialEnd();

        _soundManager.PlaySound("8", false);
        // Only the clicked tile is highlighted; clicking the tile already selected skips the
        // preview, so the skin is not applied again.
        for (int i = 0; i < skinItemControllerList.Count; ++i)
        {
            if (skinItemControllerList[i] == selected)
            {
                if (_selectedIndex == i)
                    continue;

                _selectedIndex = i;
                skinItemControllerList[i].SetSelectionMode(true);
                SetSkin(i, false);
            }
            else
            {
                skinItemControllerList[i].SetSelectionMode(false);
            }
        }
    }

    /// <summary>
    /// In set mode the same skin order goes to each item, and the returned promise resolves once
    /// all of them have.
    /// </summary>
    private IPromise SetSkin(int index, bool isInstant)
    {
        if (!_isInMultipleSkinSetMode)
        {
            return _skinController.SetSkin(index, isInstant);
        }

        return Promise.All(_skinControllerList.Select(skinController => skinController.SetSkin(index, isInstant)));
    }

    /// <summary>
    /// Puts each item from fromIndex onward back to the skin it had when SetData ran, pairing the
    /// two lists by position; earlier items keep what was confirmed.
    /// </summary>
    private void RestoreSkins(int fromIndex, bool isInstant)
    {
        for (int i = fromIndex; i < _skinControllerList.Count; i++)
        {
            _skinControllerList[i].SetSkin(_skinControllerSelectedIndexList[i], isInstant);
        }
    }

    private void OnConfirmButtonClick()
    {
        foreach (var skin in skinItemControllerList)
        {
            skin.SetSelectionMode(false);
        }

        if (!_isInMultipleSkinSetMode)
        {
            ConfirmSkin(_skinController, _selectedIndex);
        }
        else
        {
            // The set is confirmed item by item; a failed purchase inside ConfirmSkin cancels the
            // picker, and the _isHiding check stops the loop before the remaining items.
            ActionLogSkinSetSelectionFirstTime(_skinSetData.id, _selectedIndex);
            foreach (var skinController in _skinControllerList)
            {
                ConfirmSkin(skinController, _selectedIndex);
                if (_isHiding)
                    return;
            }
        }
        
        StartHideSequence();
    }

    /// <summary>
    /// Three cases. An item with no unlocked skin gets its pick free; a locked skin on an item that
    /// already owns one is paid for through the inventory; an owned skin is only selected. Example:
    /// item 12 owning skin 0, picking order 2 priced -50: Process is called, and on success skin 2
    /// is unlocked, "-50" floats over the item and 2 becomes its selected skin.
    /// </summary>
    private void ConfirmSkin(MapItemSkinController controller, int selectedIndex)
    {
        var result = false;
        var firstTimeUnlock = !_skinInfoManager.IsItemHasUnlockedSkin(controller.ItemData.id);
        var unlocked = _skinInfoManager.IsSkinUnlocked(controller.ItemData.id, selectedIndex);

        if (!unlocked)
        {
            if (!firstTimeUnlock)
            {
                var skinInfo = _skinInfoManager.GetSkinInfo(controller.ItemData.id, selectedIndex);
                // The skin order is passed along with the item id so the purchase is tied to this
                // skin.
                result = _inventoryManager.Process(skinInfo.price, 200303, controller.ItemData.id, new Dictionary<string, object>()
                {
                    {"skinIndex", selectedIndex}
                });

                if (result)
                {
                    _skinInfoManager.UnlockSkin(controller.ItemData.id, selectedIndex);
                    _uiTweenHelper.CreateUITextTween
                    (
                        UITweenHelper.Type.SkinPurchase,
                        Camera.main.WorldToScreenPoint(controller.gameObject.transform.position),
                        "-" + Math.Abs(skinInfo.price.Value),
                        125,
                        0.9f
                    );

                    ActionLogSkinConfirm(controller.ItemData.id, selectedIndex);
                }
                else
                {
                    // On failure the previews from this item onward are reverted, since earlier
                    // set members were already confirmed, and the picker closes without recording
                    // a selection.
                    if (_isInMultipleSkinSetMode)
                        RestoreSkins(_skinControllerList.IndexOf(controller), false);
                    OnCancelButtonClick();
                    return;
                }
            }
            else //first time free unlock
            {
                ActionLogSkinSelectionFirstTime(controller.ItemData.id, selectedIndex);
                _skinInfoManager.UnlockSkin(controller.ItemData.id, selectedIndex);
            }
        }


        // Every path that reaches here meets one of these, so the pick is stored as the item's
        // selected skin.
        if (firstTimeUnlock || result || unlocked)
        {
            _skinInfoManager.SetSkinSelected(controller.ItemData.id, selectedIndex);
        }
    }

    public void OnCancelButtonClick()
    {
        foreach (var skin in skinItemControllerList)
        {
            skin.SetSelectionMode(false);
        }

        // Only single-item mode reverts here; in set mode the cancel button is hidden and the
        // failed-purchase path reverts with RestoreSkins before calling this.
        if (!_isInMultipleSkinSetMode)
        {
            ActionLogSkinCancel(_skinController.ItemData.id);
            _skinController.SetSkin(_skinControllerSelectedIndex, false);
        }
        
        StartHideSequence();
    }

    private void CheckTutorialBegin()
    {
        // Arrows show only while no item has any unlocked skin; they hide on the first tile click
        // or when the picker closes.
        if (!_skinInfoManager.IsFirstSkinUnlocked())
        {
            foreach (var skinSelection in skinItemControllerList)
            {
                skinSelection.tutorialArrow.ShowArrow();
            }

            _isTutorialShown = true;
        }
    }

    private void CheckTutorialEnd()
    {
        if (_isTutorialShown)
        {
            foreach (var skinSelection in skinItemControllerList)
            {
                skinSelection.tutorialArrow.HideArrow();
            }

            _isTutorialShown = false;
        }
    }

    private void StartShowSequence()
    {
        CheckTutorialBegin();

        RectTransform rt = selectionBase.GetComponent<RectTransform>();
        rt.DOKill();
        // The bar starts 200 units below its rest spot and slides up over 0.5 seconds; the buttons
        // start 200 units off to their sides and slide in after a 0.5 second delay. DOKill first
        // stops any running tween on the same transform.
        rt.anchoredPosition = _selectionBasePos - new Vector2(0f, 200f);
        rt.DOAnchorPosY(_selectionBasePos.y, 0.5f).SetEase(Ease.OutQuint);

        Sequence confirmSeq = DOTween.Sequence();
        RectTransform confirmRT = confirmButton.GetComponent<RectTransform>();
        confirmRT.DOKill();
        confirmRT.anchoredPosition = _confirmButtonPos + new Vector2(200f, 0f);
        confirmSeq.AppendInterval(0.5f).Append(confirmRT.DOAnchorPosX(_confirmButtonPos.x, 0.5f).SetEase(Ease.OutQuint));

        Sequence cancelSeq = DOTween.Sequence();
        RectTransform cancelRT = cancelButton.GetComponent<RectTransform>();
        cancelRT.DOKill();
        cancelRT.anchoredPosition = _cancelButtonPos - new Vector2(200f, 0f);
        cancelSeq.AppendInterval(0.5f).Append(cancelRT.DOAnchorPosX(_cancelButtonPos.x, 0.5f).SetEase(Ease.OutQuint));
    }

    private void StartHideSequence()
    {
        CheckTutorialEnd();
        _isHiding = true;
        // Unsubscribed here so an item interaction during the exit animation cannot start a second
        // hide.
        _itemInteractionManager.interactionSignal -= OnItemInteraction;

        foreach (var skinItemUI in skinItemControllerList)
        {
            skinItemUI.Clear();
        }

        RectTransform rt = selectionBase.GetComponent<RectTransform>();
        rt.DOKill();
        rt.DOAnchorPosY(_selectionBasePos.y - 200f, 0.5f).SetEase(Ease.OutQuint);

        RectTransform confirmRT = confirmButton.GetComponent<RectTransform>();
        confirmRT.DOKill();
        confirmRT.DOAnchorPosX(_confirmButtonPos.x + 200f, 0.5f).SetEase(Ease.OutQuint);

        RectTransform cancelRT = cancelButton.GetComponent<RectTransform>();
        cancelRT.DOKill();
        // Only the cancel button's tween carries the completion step, so destroying the picker and
        // restoring the HUD happen at the end of the exit animation.
        cancelRT.DOAnchorPosX(_cancelButtonPos.x - 200f, 0.5f).SetEase(Ease.OutQuint).OnComplete(() =>
        {
            Destroy(gameObject);
            _hudController.ShowAllExceptTop(GetType().Name);
            _skinSelectionHelper.ExitSelection();
        });
    }

    private void RefreshState()
    {
        if (_isInMultipleSkinSetMode)
        {
            // Set mode has no cancel, so a set pick is either confirmed or dropped through an item
            // interaction.
            cancelButton.gameObject.SetActive(false);
            var areaData = _areaDataManager.GetAreaByNo(_skinSetData.areaNo);

            for (int i = 0; i < skinItemControllerList.Count; i++)
            {
                skinItemControllerList[i].Set(true);
                _skinInfoManager.GetSkinSetSprite(skinItemControllerList[i].thumbnail, areaData, _skinSetData, i);
            }
        }
        else
        {
            var firstTimeUnlock = !_skinInfoManager.IsItemHasUnlockedSkin(_skinController.ItemData.id);
            var areaData = _areaDataManager.GetAreaByNo(_skinController.ItemData.areaNo);

            for (int i = 0; i < skinItemControllerList.Count; i++)
            {
                skinItemControllerList[i].Clear();
                // Each tile indexes the item's skin list by its own position, so the item's skin
                // group must hold at least as many skins as there are tiles.
                skinItemControllerList[i].Set(_skinInfoManager.GetSkinGroup(_skinController.ItemData.id), i, firstTimeUnlock);
                _skinInfoManager.GetSkinSprite(skinItemControllerList[i].thumbnail, areaData, _skinController.ItemData, i);
            }

            // With no active skin the first tile is shown selected and becomes the current
            // selection.
            if (_skinControllerSelectedIndex < 0)
            {
                _skinControllerSelectedIndex = 0;
                _selectedIndex = 0;
            }

            // The baseline skin's tile is highlighted; with no prior unlock the cancel button is
            // hidden, so the free first pick has to be confirmed.
            skinItemControllerList[_skinControllerSelectedIndex].SetSelectionMode(true);
            if (firstTimeUnlock)
            {
                cancelButton.gameObject.SetActive(false);
            }
        }
    }

    public void SetData(MapItemSkinController skinController)
    {
        _isInMultipleSkinSetMode = false;
        _skinController = skinController;

        // The item's current skin is the baseline that cancel and item interactions revert to.
        _skinControllerSelectedIndex = skinController.ActiveSkinIndex;
        _selectedIndex = _skinControllerSelectedIndex;

        if (_isInitialized)
            RefreshState();
    }

    public void SetData(List<MapItemSkinController> skinControllerList, SkinSetData skinSetData)
    {
        _isInMultipleSkinSetMode = true;
        _skinSetData = skinSetData;
        _skinControllerList = skinControllerList;
        _skinControllerSelectedIndexList = skinControllerList.Select(c => c.ActiveSkinIndex).ToList();

        // Set mode always opens on the first skin, whatever the members currently show.
        _selectedIndex = 0;
        skinItemControllerList[_selectedIndex].SetSelectionMode(true);

        if (_isInitialized)
            RefreshState();
    }

    public void UpdateSkinController(MapItemSkinController skinController)
    {
        // Before switching to another item, the previous one is reverted instantly to its baseline
        // skin.
        if (_skinController != skinController)
        {
            SetSkin(_skinControllerSelectedIndex, true);
            SetData(skinController);
        }
    }

    //Action Logs
    private void ActionLogSkinSetSelectionFirstTime(int skinSetId, int selectedIndex)
    {
        // Each log helper sends its action code and the set or item id; all except the cancel log
        // also send the chosen order under skinIndex.
        _logManager.logAction(200301, skinSetId, new Dictionary<string, object>()
        {
            {"skinIndex", selectedIndex}
        });
    }

    private void ActionLogSkinSelectionFirstTime(int itemId, int selectedIndex)
    {
        _logManager.logAction(200300, itemId, new Dictionary<string, object>()
        {
            {"skinIndex", selectedIndex}
        });
    }

    private void ActionLogSkinConfirm(int itemId, int selectedIndex)
    {
        _logManager.logAction(200303, itemId, new Dictionary<string, object>()
        {
            {"skinIndex", selectedIndex}
        });
    }

    private void ActionLogSkinCancel(int itemId)
    {
        _logManager.logAction(200304, itemId);
    }
}
