/*
 * Builds the inbox life list: gift requests grouped into one item, received gifts packed five per
 * item, and an NPC life item when InboxLifeManager reports a reward. Start looks up the Facebook
 * API, subscribes UpdateState to login success and runs it once, and OnDestroy removes the
 * handler. The empty placeholder follows how many items were added.
 */
using System.Collections.Generic;
using System.Linq;
using FluxCore.DataGenerator;
using FluxCore.Social;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class InboxLifeArea : MonoBehaviour
{
    [Inject]
    private FriendManager _friendManager;

    [Inject] 
    private SocialApiManager _socialApiManager;
    
    [Inject] 
    private SocialInteractionManager _socialInteractionManager;

    [Inject]
    private BadgeManager _badgeManager;

    [Inject] 
    private MessageManager _messageManager;

    [Inject] 
    private InboxLifeManager _inboxLifeManager;

    [SerializeField]
    protected Transform ListItemParent;

    [Header("Container")]
    [SerializeField]
    protected GameObject EmptyContainer;

    [SerializeField]
    protected GameObject NotConnectedContainer;

    [SerializeField]
    protected GameObject ListContainer;

    [SerializeField] 
    protected GameObject EmptyContainerLabel2;
    
    [Header("Prefabs")]
    [SerializeField]
    protected InboxItemLifeRequest LifeRequestPrefab;

    [SerializeField]
    protected InboxItemLifeReceived LifeReceivedPrefab;
    
    [SerializeField]
    private InboxItemNPCLifeReceived NPCLifeReceivedPrefab;

    private FluxCore.Social.SocialApi _socialApi;

    protected void Start()
    {
        _socialApi = _socialApiManager.getSocialApi(VendorType.FACEBOOK);
        // With no Facebook API, all three containers are hidden and the inbox badge is left
        // uncleared.
        if (_socialApi == null)
        {
            LogManager.sendLogErrorEvent("Facebook is disabled!!!");
            NotConnectedContainer.SetActive(false);
            EmptyContainer.SetActive(false);
            ListContainer.SetActive(false);
            return;
        }

        _socialApi.OnLoginSuccess += UpdateState;
        _badgeManager.ClearBadge("taskpopup.inbox");
        UpdateState();
    }

    private void OnDestroy()
    {
        if (_socialApi != null)
        {
            _socialApi.OnLoginSuccess -= UpdateState;
        }
    }

    private void LoadGiftRequests(List<FluxMessageInfo> giftRequests)
    {
        // An empty list adds nothing; otherwise all requests share a single item.
        if (giftRequests.Count == 0)
        {
            return;
        }

        var item = Instantiate(LifeRequestPrefab, ListItemParent);
        item.SetData(giftRequests);
    }

    private void LoadGifts(List<FluxMessageInfo> gifts)
    {
        if (gifts.Count == 0)
            return;

        // The key selector increments a captured counter, so runs of five consecutive gifts share
        // a key. With 12 gifts, indexes 0–4, 5–9 and 10–11 give three items holding 5, 5 and 2
        // gifts.
        int index = 0;
        var packedGifts = gifts.GroupBy(g => index++ / 5);

        foreach (var foundGifts in packedGifts)
        {
            var item = Instantiate(LifeReceivedPrefab, ListItemParent);
            item.SetData(foundGifts.ToList());
        }
    }

    private void UpdateState()
    {
        if (!_socialApi.IsActive || _socialApi.isReconnectNeeded)
        {
            NotConnectedContainer.SetActive(true);
        }
        else
        {
            NotConnectedContainer.SetActive(false);

            EmptyContainerLabel2.SetActive(true);
            var rt = ListContainer.transform as RectTransform;
            rt.sizeDelta = Vector2.zero;

            // Messages are read only when at least one friend exists.
            if (_friendManager.LoadAllFriends().Count > 0)
            {
                var giftRequests = _socialInteractionManager.GetGiftRequestMessages();
                var gifts = _socialInteractionManager.GetGiftMessages();

                // Every fetched request and gift is marked viewed and saved before its item is
                // built.
                giftRequests.ForEach(messageInfo => messageInfo.ChangeState(MessageState.VIEWED));
                gifts.ForEach(messageInfo => messageInfo.ChangeState(MessageState.VIEWED));
                _messageManager.Save();

                LoadGiftRequests(giftRequests);
                LoadGifts(gifts);
            }
        }

        // The NPC item is added whether or not Facebook is connected. Calling IsRewardReady can
        // also update the stored reward state, so each UpdateState call counts as a check.
        if (_inboxLifeManager.IsRewardReady())
        {
            Instantiate(NPCLifeReceivedPrefab, ListItemParent);
        }
        
        // The count is taken after all the Instantiate calls, so any item added above hides the
        // placeholder.
        EmptyContainer.SetActive(ListItemParent.childCount == 0);
    }
}
