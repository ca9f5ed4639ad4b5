/*
 * Inbox row for friends' requests for lives. SetData resolves each request's sender to a friend
 * and drops unknown senders. It then shows the request count, a singular or plural message and up
 * to DisplayAvatarCount avatars. Sending accepts every request in the list, including those from
 * unknown senders, and then destroys the row.
 */
using System.Collections.Generic;
using FluxCore.DataGenerator;
using UnityEngine;
using FluxCore.Social;
using System.Linq;
using TMPro;
using Zenject;

public class InboxItemLifeRequest : MonoBehaviour
{
    [Inject]
    private FriendManager _friendManager;
    [Inject]
    private SocialInteractionManager _socialInteractionManager;

    [SerializeField]
    protected TextMeshProUGUI CountLabel;
    [SerializeField]
    protected SocialFriendNameLabel MessageLabel;
    [SerializeField]
    protected UnityEngine.UI.Button SendButton;
    [SerializeField]
    protected Transform AvatarContainer;
    [SerializeField]
    protected int DisplayAvatarCount;


    [Header("Prefabs")]
    [SerializeField]
    protected SocialFriendAvatar AvatarPrefab;

    private List<FluxMessageInfo> _giftRequestMessages;
    private List<FriendInfo> _giftFriendInfos;

    protected void Start()
    {
        SendButton.onClick.AddListener(OnSendButtonClicked);
    }

    private void OnSendButtonClicked()
    {
        _socialInteractionManager.AcceptAllGiftRequests(_giftRequestMessages);
        Destroy(gameObject);
    }

    public void SetData(List<FluxMessageInfo> giftRequestMessages)
    {
        this._giftRequestMessages = giftRequestMessages;
        // Senders that FriendManager cannot resolve are filtered out here, but CountLabel still
        // counts them.
        this._giftFriendInfos = _giftRequestMessages.Select(g => FriendManager.Instance.GetFriend(g.senderId)).Where(f => f != null).ToList();

        CountLabel.text = _giftRequestMessages.Count.ToString();
        // The name is only set when at least one sender is a known friend.
        if (_giftFriendInfos.Count > 0)
            MessageLabel.SetData(_giftFriendInfos[0]);
        // The singular key is used only when exactly one known friend remains. Zero known friends
        // gives the plural key.
        MessageLabel.SetTranslationKey(_giftFriendInfos.Count == 1 ? "ui.popup.tasks.tab.inbox.request.label.singular" : "ui.popup.tasks.tab.inbox.request.label.plural");

        // For example, 5 requests from 4 known friends with DisplayAvatarCount 3 shows the count
        // 5, the plural text and 3 avatars.
        var maxDisplayIndex = Mathf.Min(DisplayAvatarCount, _giftFriendInfos.Count);

        for(int i = 0; i < maxDisplayIndex; i++)
        {
            var friendInfo = _giftFriendInfos[i];
            var avatar = Instantiate(AvatarPrefab, AvatarContainer);
            avatar.SetData(friendInfo);
        }
    }
}
