/*
 * Inbox row that grants lives from built-in characters rather than friends. The pending count is
 * kept in InboxLifeManager.RemainingLifeCount. Start shows the count, hides surplus avatars from
 * the front of the array and names a character in the message. Accepting commits one exchange per
 * life, up to the free room, and tweens a life icon to the life counter for each, submitting the
 * exchange when the icon lands. Afterwards the row refreshes for any leftover lives or destroys
 * itself.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using com.calnero.managers.exchangeManager;
using UnityEngine;
using com.calnero.localization;
using com.calnero.localization.ui;
using TMPro;
using Zenject;

public class InboxItemNPCLifeReceived : MonoBehaviour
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
    private InboxLifeManager _inboxLifeManager;
    [Inject]
    private LocalizationManager _localizationManager;

    [SerializeField]
    private TextMeshProUGUI CountLabel;
    [SerializeField]
    private LocalizedLabelUI MessageLabel;
    [SerializeField]
    private UnityEngine.UI.Button AcceptButton;

    [SerializeField]
    private GameObject[] Avatars;
    [SerializeField]
    private GameObject LifeTweenPrefab;

    [SerializeField]
    private float TweenInterval = 0.2f;
    [SerializeField]
    private float TweenDuration = 1f;

    private List<ExchangeData> _exchanges = new List<ExchangeData>();
    readonly string[] NPCNames = new string[]
    {
        "character_5_name", // sandy
        "character_6_name", // summer
    };

    private void Start()
    {
        AcceptButton.onClick.AddListener(OnAcceptButtonClicked);

        int remainingGift = _inboxLifeManager.RemainingLifeCount;
        CountLabel.text = remainingGift.ToString();

        // hide unnecessary avatars
        for (int i = 0; i < Avatars.Length - remainingGift; i++) {
			// For example, with two avatars and one life left, only Avatars[0] is hidden and the
			// name comes from NPCNames[1].
			Avatars [i].SetActive(false);
		}

        // set message
        MessageLabel.SetReplacementList("FriendName", _localizationManager.GetLocalizedString(NPCNames[Avatars.Length - remainingGift]));
        MessageLabel.SetLocalizationTextKey( remainingGift == 1 ? "ui.popup.tasks.tab.inbox.received.label.singular" : "ui.popup.tasks.tab.inbox.received.label.plural");
    }

    private void OnAcceptButtonClicked()
    {
        if (_unlimitedTypeManager.IsActive(UnlimitedType.Life) || _lifeManager.GetMaxGainAmount() <= 0)
        {
            _popupManager.Show<LifeFullPopup>();
        }
        else
        {
            AcceptButton.enabled = false;
            // For example, 2 lives waiting with room for only 1 gives one exchange.
            int remainingGift = Mathf.Min(_inboxLifeManager.RemainingLifeCount, _lifeManager.GetMaxGainAmount());
            for (int i = 0; i < remainingGift; i++)
            {
                ExchangeData exchangeData = new ExchangeData(ExchangeType.Debit, 3, 1);
                _exchanges.Add(exchangeData);
                _exchangeManager.CommitExchange(exchangeData);
            }

            StartCoroutine(PlayAnimation());
        }
    }

    public IEnumerator PlayAnimation()
    {
        int remainingGift = _exchanges.Count;

        for (int i = _exchanges.Count - 1; i >= 0; i--)
        {
            GameObject lifeTween = Instantiate(LifeTweenPrefab, transform);
            var index = i;

            // update Counter
            remainingGift = _inboxLifeManager.RemainingLifeCount - (_exchanges.Count - index);
            // The counter counts down from the stored total. With 2 lives waiting and 2 accepted,
            // it shows 1 and then 0.
            CountLabel.text = remainingGift.ToString();

            // create dropfloat object
            DOTweenExtansions.DOJumpVertical(lifeTween.transform, DropFloatController.Terminals[DropFloatTerminalType.Life].transform.position, 1f, 1, TweenDuration, false, false).OnComplete(() =>
            {
                // The tweens share TweenDuration and start from the highest index, so they end in
                // that order and RemoveAt always takes the current last entry.
                _exchangeManager.SubmitExchange(_exchanges[index]);
                _exchanges.RemoveAt(index);
                Destroy(lifeTween.gameObject);
            });

            yield return new WaitForSeconds(TweenInterval);
        }

        // Subtracts the number of exchanges still in the list at this point, before the closing
        // wait.
        _inboxLifeManager.RemainingLifeCount -= _exchanges.Count;

        yield return new WaitForSeconds(TweenDuration);

        // If lives are left over, the row stays: the button is re-enabled and the avatars and
        // message are refreshed for the new count.
        if (remainingGift > 0)
        {
            AcceptButton.enabled = true;

            // hide unnecessary avatars
            for (int i = 0; i < Avatars.Length - remainingGift; i++) {
                Avatars [i].SetActive(false);
            }

            // set message
            MessageLabel.SetReplacementList("FriendName", _localizationManager.GetLocalizedString(NPCNames[NPCNames.Length - remainingGift]));
            MessageLabel.SetLocalizationTextKey( _inboxLifeManager.RemainingLifeCount == 1 ? "ui.popup.tasks.tab.inbox.received.label.singular" : "ui.popup.tasks.tab.inbox.received.label.plural");
        }
        else
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Submits any committed exchange whose tween had not completed when the row was destroyed.
    /// </summary>
    private void OnDestroy()
    {
        _exchanges.ForEach((e) => _exchangeManager.SubmitExchange(e));
    }
}
