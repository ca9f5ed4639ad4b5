/*
 * Inbox row that collects lives sent by friends. SetData shows one avatar per gift message plus
 * the count. Accepting takes only as many gifts as the life manager has room for. It commits one
 * exchange per gift at once and submits each one when its life icon tween lands on the life
 * counter. The click handler, the animation coroutine and OnDestroy share the exchange list, and
 * OnDestroy submits whatever is still pending.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using FluxCore.DataGenerator;
using com.calnero.managers.exchangeManager;
using UnityEngine;
using FluxCore.Social;
using System.Linq;
using TMPro;
using FluxCore;
using Zenject;

public class InboxItemLifeReceived : MonoBehaviour
{
    [Inject]
    private ExchangeManager _exchangeManager;
    [Inject]
    private LifeManager _lifeManager;
    [Inject]
    private UnlimitedTypeManager _unlimitedTypeManager;
    [Inject]
    private PopupManager _popupManager;
    [Inject]
    private SocialInteractionManager _socialInteractionManager;
    [Inject]
    private FriendManager _friendManager;

    [SerializeField]
    protected TextMeshProUGUI CountLabel;
    [SerializeField]
    protected SocialFriendNameLabel MessageLabel;
    [SerializeField]
    protected UnityEngine.UI.Button AcceptButton;
    [SerializeField]
    protected Transform AvatarContainer;

    [Header("Prefabs")]
    [SerializeField]
    protected SocialFriendAvatar AvatarPrefab;
    [SerializeField]
    protected GameObject LifeTweenPrefab;

    [SerializeField]
    public float TweenInterval = 0.2f;
    [SerializeField]
    public float TweenDuration = 1f;

    private List<FluxMessageInfo> _giftMessages;
    private Dictionary<FluxMessageInfo, SocialFriendAvatar> _socialFiendAvatars = new Dictionary<FluxMessageInfo, SocialFriendAvatar>();
    private List<ExchangeData> _exchanges = new List<ExchangeData>();

    protected void Start()
    {
        AcceptButton.onClick.AddListener(OnAcceptButtonClicked);
    }

    private void OnAcceptButtonClicked()
    {
        // If unlimited lives are active or there is no room to gain any, nothing is accepted and
        // the full-lives popup is shown instead.
        if (_unlimitedTypeManager.IsActive(UnlimitedType.Life) || _lifeManager.GetMaxGainAmount() <= 0)
        {
            _popupManager.Show<LifeFullPopup>();
        }
        else
        {
            AcceptButton.enabled = false;
            // For example, 5 gifts with room for 3 lives accepts the first 3 messages.
            int remainingGift = Mathf.Min(_giftMessages.Count, _lifeManager.GetMaxGainAmount());
            for (int i = 0; i < remainingGift; i++)
            {
                _socialInteractionManager.AcceptGift(_giftMessages[i]);

                ExchangeData exchangeData = new ExchangeData(ExchangeType.Debit, 3, 1);
                _exchanges.Add(exchangeData);
                _exchangeManager.CommitExchange(exchangeData);
            }
            
            StartCoroutine(PlayAnimation());
        }
    }

    /// <summary>
    /// Walks the exchanges from last to first and starts one tween every TweenInterval. With 5
    /// gifts and 3 accepted, the counter reads 4, then 3, then 2, and the avatars of messages 2, 1
    /// and 0 are destroyed.
    /// </summary>
    public IEnumerator PlayAnimation()
    {
        int remainingGift = _exchanges.Count;
        int acceptedCount = _exchanges.Count;

        for (int i = _exchanges.Count - 1; i >= 0; i--)
        {
            GameObject lifeTween = Instantiate(LifeTweenPrefab, transform);
            var index = i;
            remainingGift = _giftMessages.Count - (acceptedCount - index);
            CountLabel.text = remainingGift.ToString();
            Destroy(_socialFiendAvatars[_giftMessages[index]].gameObject);
            DOTweenExtansions.DOJumpVertical(lifeTween.transform, DropFloatController.Terminals[DropFloatTerminalType.Life].transform.position, 1f, 1, TweenDuration, false, false).OnComplete(() =>
            {
                _exchangeManager.SubmitExchange(_exchanges[index]);
                // All tweens share TweenDuration and start in descending index order, so they
                // finish in that order and each RemoveAt removes the current last element.
                _exchanges.RemoveAt(index);
                Destroy(lifeTween.gameObject);
            });

            yield return new WaitForSeconds(TweenInterval);
        }

        // This extra wait of one TweenDuration lets the final tween complete before the gift list
        // is trimmed.
        yield return new WaitForSeconds(TweenDuration);

        // Accepted gifts are dropped so that a later accept starts from the ones left over.
        _giftMessages = _giftMessages.Skip(acceptedCount).ToList();

        // remainingGift holds the value from the last loop pass, which is the number of gifts left
        // unaccepted. If any remain the row stays; at zero it is destroyed.
        if (remainingGift > 0)
            AcceptButton.enabled = true;
        else
            Destroy(gameObject);
    }

    /// <summary>
    /// Submits exchanges that were committed but not yet submitted, such as those whose tweens were
    /// still running when the row was destroyed.
    /// </summary>
    void OnDestroy()
    {
        _exchanges.ForEach((e) => _exchangeManager.SubmitExchange(e));
    }

    /// <summary>
    /// The list needs at least one message, because the label uses the first sender. Dictionary.Add
    /// throws if the same message appears twice.
    /// </summary>
    public void SetData(List<FluxMessageInfo> giftMessages)
    {
        this._giftMessages = giftMessages;

        foreach(var message in giftMessages)
        {
            var friendInfo = FriendManager.Instance.GetFriend(message.senderId);
            var avatar = Instantiate(AvatarPrefab, AvatarContainer);
            avatar.SetData(friendInfo);
            _socialFiendAvatars.Add(message, avatar);
        }

        CountLabel.text = _giftMessages.Count.ToString();
        MessageLabel.SetData(_socialFiendAvatars[_giftMessages[0]].GetData());
        MessageLabel.SetTranslationKey(_giftMessages.Count == 1 ? "ui.popup.tasks.tab.inbox.received.label.singular" : "ui.popup.tasks.tab.inbox.received.label.plural");
    }

    //DEBUG METHODS
    [ContextMenu("TestTween")]
    void DebugTestTween()
    {
        // Context-menu test that commits five exchanges and runs the tween sequence without any
        // gift messages. At the end it hides the row instead of destroying it.
        for (int i = 0; i < 5; i++)
        {
            ExchangeData exchangeData = new ExchangeData(ExchangeType.Debit, 3, 1);
            _exchangeManager.CommitExchange(exchangeData);
            _exchanges.Add(exchangeData);
        }

        StartCoroutine(DebugPlayAnimation());
    }

    public IEnumerator DebugPlayAnimation()
    {
        List<GameObject> tweens = new List<GameObject>();

        for (int i = _exchanges.Count - 1; i >= 0; i--)
        {
            GameObject lifeTween = Instantiate(LifeTweenPrefab, transform);
            var index = i;
            DOTweenExtansions.DOJumpVertical(lifeTween.transform, DropFloatController.Terminals[DropFloatTerminalType.Life].transform.position, 1f, 1, TweenDuration, false, false).OnComplete(() =>
            {
                _exchangeManager.SubmitExchange(_exchanges[index]);
                _exchanges.RemoveAt(index);
                Destroy(lifeTween.gameObject);
            });
            yield return new WaitForSeconds(TweenInterval);
        }

        yield return new WaitForSeconds(TweenDuration);

        gameObject.SetActive(false);
    }
}
