/*
 * Lets the player pick friends to send lives to or ask lives from, chosen by the IsSend flag of
 * its LifeRequestPopupData. Start wires the buttons, sets the title and fetches the FACEBOOK
 * vendor API. If the API exists, Start hides the HUD and characters and calls UpdateState, which
 * also reruns on each login success. UpdateState resets the panels and buttons, then shows one of
 * four states: not connected, no friends, a friend list, or all sent. LoadFriends rebuilds the
 * friend items, and selection changes go to UpdateButton, which swaps the active and passive
 * action buttons. OnClose undoes the HUD changes, unsubscribes from login and runs the data's
 * callback.
 */
using FluxCore.Social;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class LifeRequestPopup : BasePopup
{
    [Inject]
    private SceneResourceHolder _sceneResourceHolder;
    [Inject]
    private SocialInteractionManager _socialInteractionManager;
    [Inject]
    private SocialApiManager _socialApiManager;
    [Inject]
    private FluxCore.Social.FriendManager _friendManager;
    [Inject]
    private CharacterManager _characterManager;

    [SerializeField]
    protected Button CloseButton;
    [SerializeField]
    protected com.calnero.localization.ui.LocalizedLabelUI TitleLabel;
    [SerializeField]      
    protected Transform ItemParent;

    [Header("Container")]
    [SerializeField]
    protected GameObject NotConnectedContainer;
    [SerializeField]
    protected GameObject AllSentContainer;
    [SerializeField]
    protected GameObject NoFriendContainer;
    [SerializeField]
    protected GameObject FriendListContainer;


    [Header("Select All")]
    [SerializeField]
    protected Button SelectAllButton;
    [SerializeField]
    protected Toggle SelectAllToggle;

    [Header("Buttons")]
    [SerializeField]
    protected Button SendButton;
    [SerializeField]
    protected Button SendButtonPassive;
    [SerializeField]
    protected Button AskButton;
    [SerializeField]
    protected Button AskButtonPassive;

    [SerializeField]
    protected Button OkButton;

    [SerializeField]
    protected VendorConnectionButton ConnectButton;
    [Header("Prefabs")]
    [SerializeField]
    protected LifeRequestFriendItem FriendItemPrefab;

    private LifeRequestPopupData _popupData;
    private List<LifeRequestFriendItem> _friendItems = new List<LifeRequestFriendItem>();
    /// <summary>
    /// True sends lives and false asks for them. It stays false when Data is not a
    /// LifeRequestPopupData, so the popup then asks.
    /// </summary>
    private bool _isSend;
    private SocialApi _socialApi;

    protected void Start()
    {
        //Set Buttons Events.
        AskButton.onClick.AddListener(OnAskClicked);
        SendButton.onClick.AddListener(OnSendClicked);
        CloseButton.onClick.AddListener(OnCloseButtonClicked);
        OkButton.onClick.AddListener(OnCloseButtonClicked);
        SelectAllButton.onClick.AddListener(OnSelectAllButtonClicked);
        SelectAllToggle.onValueChanged.AddListener(OnSelectAllToggleChanged);

        _popupData = Data as LifeRequestPopupData;
        if (_popupData != null)
        {
            _isSend = _popupData.IsSend;
        }

        if (_isSend)
        {
            TitleLabel.SetLocalizationTextKey("ui.popup.liferequest.send.title");
        }
        else
        {
            TitleLabel.SetLocalizationTextKey("ui.popup.liferequest.ask.title");
        }

        _socialApi = _socialApiManager.getSocialApi(VendorType.FACEBOOK);

        // Without the API nothing else is set up: there are no HUD changes, no login subscription
        // and no friend list.
        if(_socialApi == null)
        {
            LogManager.sendLogErrorEvent("Facebook is disabled!!!");
            NotConnectedContainer.SetActive(false);
            AllSentContainer.SetActive(false);
            FriendListContainer.SetActive(false);
            return;
        }

        //Hide Hud and UI
        if (_sceneResourceHolder.Hud != null)
        {
            // These HUD calls are keyed by the GameObject's name, and OnClose and OnDestroy undo
            // them with the same name.
            _sceneResourceHolder.Hud.HideAllExceptTop(name);
            _sceneResourceHolder.Hud.HideSettingsButton(name);
            _sceneResourceHolder.Hud.DisableInteractions(name);
            _sceneResourceHolder.Hud.SetChildIndexTopOfPopups(name);
        }

        // Lets a login made through ConnectButton refresh the popup in place. OnClose removes the
        // handler again.
        _socialApi.OnLoginSuccess += UpdateState;

        // Characters are keyed by Data.Name, and OnClose shows them again with the same key.
        _characterManager.HideCharacters(Data.Name);

        UpdateState();
    }
    public override void OnClose()
    {
        base.OnClose();

        if (_sceneResourceHolder.Hud != null)
        {
            _sceneResourceHolder.Hud.ShowAllExceptTop(name);
            _sceneResourceHolder.Hud.ShowSettingsButton(name);
            _sceneResourceHolder.Hud.EnableInteractions(name);
        }

        if (_socialApi != null)
        {
            _socialApi.OnLoginSuccess -= UpdateState;
        }

        _characterManager.ShowCharacters(Data.Name);

        // _popupData is null when Data was not a LifeRequestPopupData, so there is no callback then.
        if (_popupData != null && _popupData.Callback != null)
        {
            _popupData.Callback();
        }
    }

    private void OnDestroy()
    {
        base.OnDestroy();

        if (_sceneResourceHolder.Hud != null)
        {
            // Puts the HUD back below the popups on destroy. This pairs with
            // SetChildIndexTopOfPopups in Start, not with OnClose.
            _sceneResourceHolder.Hud.SetChildIndexBelowOfPopups(name);
        }
    }

    private void UpdateState()
    {
        // Everything is turned off first, so each branch below only turns on what its own state
        // needs.
        NotConnectedContainer.SetActive(false);
        AllSentContainer.SetActive(false);
        FriendListContainer.SetActive(false);

        SelectAllButton.gameObject.SetActive(false);

        SendButton.gameObject.SetActive(false);
        SendButtonPassive.gameObject.SetActive(false);
        AskButton.gameObject.SetActive(false);
        AskButtonPassive.gameObject.SetActive(false);

        OkButton.gameObject.SetActive(false);
        
        ConnectButton.gameObject.SetActive(false);

        //Connection Button to Facebook
        if(!_socialApi.IsActive || _socialApi.isReconnectNeeded)
        {
            // When the API is inactive or needs a reconnect, only the connect prompt shows and no
            // friends are loaded.
            NotConnectedContainer.SetActive(true);
            ConnectButton.gameObject.SetActive(true);
            return;
        }

        //Check there is friend in the list
        if (_friendManager.LoadAllFriends().Count==0)                
        {
            // Having any friends is checked before the eligible subset. Friends who exist but are
            // all ineligible fall through to the all-sent state instead.
            NoFriendContainer.SetActive(true);
            return;
        }

        //Set Friends
        List<FriendInfo> friendInfos=null;
        // Sending lists friends who can be sent a gift, and asking lists friends who can be asked.
        if (_isSend)
        {
            friendInfos = _socialInteractionManager.GetGiftSendableFriends();
        }
        else
        {
            friendInfos = _socialInteractionManager.GetGiftAskableFriends();
        }

        LoadFriends(friendInfos);
        
        // Example: four eligible friends give four items and show the list, while zero eligible
        // friends show the all-sent container and the OK button.
        bool isLifeRequestAble=_friendItems.Count > 0;

        if (isLifeRequestAble)
        {
            SelectAllButton.gameObject.SetActive(true);

            // The action button starts active because every item is selected just below.
            UpdateButton(true);

            FriendListContainer.SetActive(true);

            // Setting the toggle selects every item through OnSelectAllToggleChanged; if it was
            // already on, no change event fires, so the items are selected directly too.
            SelectAllToggle.isOn = true;
            OnSelectAllToggleChanged(true);
        }
        else
        {
            AllSentContainer.SetActive(true);
            OkButton.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Clears the tracked items and destroys every child of ItemParent, counting down from the last
    /// index. It then creates one item per FriendInfo and subscribes to its OnSelect. Clearing
    /// first means a rerun of UpdateState, such as after login, replaces the items instead of
    /// adding to them.
    /// </summary>
    private void LoadFriends(List<FriendInfo> friendInfos)
    {
        _friendItems.Clear();
        for (int i = ItemParent.childCount - 1; i >= 0; i--)
        {
            Destroy(ItemParent.GetChild(i).gameObject);
        }

        foreach (var friendInfo in friendInfos)
        {
            var friendItem = Instantiate(FriendItemPrefab, ItemParent);
            friendItem.SetData(friendInfo);
            friendItem.OnSelect += OnFriendItemSelect;
            _friendItems.Add(friendItem);
        }
    }

    private void OnFriendItemSelect(FriendInfo info, bool isSelected)
    {
        // Any one selected item turns the action button on. Example: deselecting the last of three
        // selected items leaves a count of 0, which shows the passive button.
        bool selected = _friendItems.Count(f => f.IsSelected()) > 0;
        UpdateButton(selected);
    }

    /// <summary>
    /// Only the active Send and Ask buttons get click listeners in Start, so the passive ones do
    /// nothing when tapped.
    /// </summary>
    private void UpdateButton(bool isSelectedAny)
    {
        if (_isSend)
        {
            SendButton.gameObject.SetActive(isSelectedAny);
            SendButtonPassive.gameObject.SetActive(!isSelectedAny);
        }
        else
        {
            AskButton.gameObject.SetActive(isSelectedAny);
            AskButtonPassive.gameObject.SetActive(!isSelectedAny);
        }
    }

    private void OnSelectAllButtonClicked()
    {
        // Flipping isOn raises onValueChanged, which passes the new state to every item through
        // OnSelectAllToggleChanged.
        SelectAllToggle.isOn = !SelectAllToggle.isOn;
    }

    private void OnSelectAllToggleChanged(bool isOn)
    {
        foreach (var t in _friendItems)
        {
            t.SetState(isOn);
        }
    }

    private void OnSendClicked()
    {
        // Collects the selected items' FriendInfo in list order, sends a gift to each of them,
        // then closes the popup.
        List<FriendInfo> friendInfos = _friendItems.Where(f => f.IsSelected()).Select(f => f.GetFriendInfo()).ToList();
        _socialInteractionManager.SendGiftToAll(friendInfos);
        OnCloseButtonClicked();
    }

    private void OnAskClicked()
    {
        List<FriendInfo> friendInfos = _friendItems.Where(f => f.IsSelected()).Select(f => f.GetFriendInfo()).ToList();
        _socialInteractionManager.SendGiftRequestToAll(friendInfos);
        OnCloseButtonClicked();
    }

    private void OnCloseButtonClicked()
    {
        // The shared closing path for the close, OK, send and ask buttons.
        PopupManager.Hide<LifeRequestPopup>();
    }
}
