/*
 * Shows the player's friends, ranked by level, when the Facebook API is active and logged in, and
 * a not-connected layout otherwise. Start subscribes UpdateState to login success so the view
 * rebuilds after a login, and OnDestroy removes that handler. The request button swaps the tasks
 * popup for a life request popup.
 */
using System.Collections.Generic;
using System.Linq;
using FluxCore;
using FluxCore.DataGenerator;
using FluxCore.Social;
using FluxCore.Social.Facebook;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using SocialApi = FluxCore.Social.SocialApi;
using Button = UnityEngine.UI.Button;

public class FriendsTab : BaseTab
{
    [Inject]
    private FluxManager _fluxManager;

    [Inject]
    private DataManager _dataManager;
    
    [Inject] 
    private FriendManager _friendManager;
    
    [Inject] 
    private SocialApiManager _socialApiManager;
    
    [Inject] 
    private GameConfigurationManager _configManager;

    [Inject] 
    private PopupManager _popupManager;

    [SerializeField]
    private GameObject NotConnectedArea;

    [SerializeField] 
    private ScrollRect ScrollList;

    [SerializeField]
    private TaskFriendItem TaskFriendItemPrefab;

    [SerializeField]
    private GameObject ConnectedRightArea;

    [SerializeField]
    private GameObject NotConnectedRightArea;

    [SerializeField] 
    private Button CommunityButton;

    [SerializeField] 
    private Button RequestButton;

    /// <summary>
    /// Kept so OnDestroy can unsubscribe from the same instance that Start subscribed to.
    /// </summary>
    private SocialApi _socialApi;

    private void Start()
    {
        _socialApi = _socialApiManager.getSocialApi(VendorType.FACEBOOK);

        // Without a Facebook API, both the list and the not-connected prompt stay hidden, and no
        // button listeners or login handler are added.
        if (_socialApi == null)
        {
            NotConnectedArea.gameObject.SetActive(false);
            ScrollList.gameObject.SetActive(false);
            return;
        }
        _socialApi.OnLoginSuccess += UpdateState;
        CommunityButton.onClick.AddListener(OnCommunityClick);
        RequestButton.onClick.AddListener(OnRequestClick);
        UpdateState();
    }

    private void UpdateState()
    {
        // All four areas are hidden first, so each call leaves only one set visible: either the
        // not-connected pair or the connected area plus the list.
        NotConnectedArea.gameObject.SetActive(false);
        ScrollList.gameObject.SetActive(false);
        ConnectedRightArea.gameObject.SetActive(false);
        NotConnectedRightArea.gameObject.SetActive(false);
        if (!_socialApi.IsActive || _socialApi.isReconnectNeeded)
        {
            NotConnectedArea.SetActive(true);
            NotConnectedRightArea.SetActive(true);
        }
        else
        {
            ConnectedRightArea.gameObject.SetActive(true);
            ScrollList.gameObject.SetActive(true);

            var allFriends = new List<FluxCore.Social.FriendInfo>();

            var common = _dataManager.GetData<FluxCommonData>("Common");
            //Create Friend Info for Myself
            var friendSelfUser = ((FacebookApi)_socialApiManager.getSocialApi(VendorType.FACEBOOK)).selfSocialData;
            // The player gets a friend entry built from the app UID and the "Common" data, so they
            // are ranked alongside their friends.
            var friendInfo = new FluxCore.Social.FriendInfo(_fluxManager.GetFluxAppUID(), common, friendSelfUser);
            allFriends.Add(friendInfo);

            allFriends.AddRange(_friendManager.LoadAllFriends());

            // Entries are sorted by CommonData.Level, highest first, and the second Init argument
            // is true only for the self entry, matched by reference. For example, friends at
            // levels 30 and 12 with the player at 20 are listed as 30, 20 (self), 12.
            foreach (var item in allFriends.OrderByDescending(f => f.CommonData.Level))
            {
                var taskFriendItem = Instantiate(TaskFriendItemPrefab, ScrollList.content);
                taskFriendItem.Init(item, item == friendInfo);
            }
        }
    }

    private void OnRequestClick()
    {
        _popupManager.Hide<TasksPopup>();
        // The callback passed here reopens the tasks popup with "FriendsTab" as its data.
        _popupManager.Show<LifeRequestPopup>(new LifeRequestPopupData(false, () =>
        {
            _popupManager.Show<TasksPopup>(new TasksPopupData("FriendsTab"));
        }, null));
    }

    private void OnCommunityClick()
    {
        Application.OpenURL(_configManager.GetStringConfiguration("FacebookCommunityUrl","https://community.example/cafegame/"));
    }

    private void OnDestroy()
    {
        if (_socialApi != null)
        {
            _socialApi.OnLoginSuccess -= UpdateState;
        }
    }
}
