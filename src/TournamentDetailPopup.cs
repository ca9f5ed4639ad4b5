/*
 * Tournament standings popup that lays out one lane per member, plus empty waiting lanes up to the
 * member capacity, and runs in two modes chosen by isCurrent. In the current mode it shows the
 * live header and the info and close buttons, and it hides itself when the tournament finishes. In
 * the results mode it blocks clicks for four seconds. A click then plays the finish-line exit,
 * moves the member lanes away and, two seconds later, opens the reward popup for the local user's
 * rank; closing clears and refreshes the tournament data. Init must run before Start, which reads
 * the members.
 */
using DG.Tweening;
using Match3;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Zenject;
using TMPro;

public class TournamentDetailPopup : BasePopup, IPointerClickHandler
{
    [Inject]
    private TournamentManager _tournamentManager;
    [Inject]
    private com.calnero.localization.LocalizationManager _localizationManager;
    [Inject]
    private SignalBus _signalBus;

    [Inject]
    private RewardPackManager _rewardPackManager;

    [Inject]
    private FluxCore.FluxManager _fluxManager;

    public GameObject infoButton;
    public GameObject closeButton;
    public TournamentPlayerItem playerItemPrefab;
    public RectTransform playerItemRoot;
    public ScrollRect scrollRect;
    public SimpleTimeUI tournamentTime;

    public GameObject normalHeader;
    public GameObject resultsHeader;
    public TextMeshProUGUI finishedInfoText;

    public Animator finishLineAnimator;

    /// <summary>
    /// Holds only real member lanes; waiting placeholders are not added, so MoveAfterFinish never
    /// reaches them.
    /// </summary>
    private List<TournamentPlayerItem> playerItems = new List<TournamentPlayerItem>();

    private TournamentMembers tournamentMembers;
    private bool isCurrent;

    /// <summary>
    /// The local user's 1-based list position; stays 0 if the user is not in the list.
    /// </summary>
    private int selfRank;

    private TournamentPlayerItem selfItem;

    /// <summary>
    /// Acts as a click lock: while it is true, OnPointerClick does nothing. It is set again by the
    /// first accepted click.
    /// </summary>
    private bool isClicked;

    // Start is called before the first frame update
    protected void Start()
    {
        _signalBus.Subscribe<TournamentFinishedSignal>(TournamentFinished);

        tournamentTime.Set(_tournamentManager.GetRemainingTime());

        foreach (Transform child in playerItemRoot)
        {
            Destroy(child.gameObject);
        }

        // The score range is passed to each lane to scale its vehicle height; with no members,
        // lowScore stays int.MaxValue.
        int highScore = 0;
        int lowScore = int.MaxValue;
        foreach (TournamentMember member in tournamentMembers.members)
        {
            if (member.score > highScore)
            {
                highScore = member.score;
            }

            if (member.score < lowScore)
            {
                lowScore = member.score;
            }
        }

        List<int> colorIndexes = new List<int>() { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9 };
        colorIndexes.Shuffle(_tournamentManager.GetTournamentEventId());

        //Slide slide joined kisilere rengi en bas üstten başlayarak versin, join zamanına göre böle..
        List<ColorTuple> colorTuples = new List<ColorTuple>();
        for (int i = 0; i < tournamentMembers.members.Count; i++)
        {
            colorTuples.Add(new ColorTuple(tournamentMembers.members[i].userId, tournamentMembers.members[i].joinTime));
        }
        // Orders members by join time, breaking ties by user id, so each member's colour slot
        // comes from join order rather than rank.
        colorTuples.Sort((m1, m2) => 
        { 
            int result = m1.joinTime.CompareTo(m2.joinTime);

            if (result == 0)
            {
                return m1.userId.CompareTo(m2.userId);
            }
            return result;
        });


        playerItems.Clear();
        for (int i = 0; i < tournamentMembers.members.Count; i++)
        {
            TournamentPlayerItem item = Instantiate(playerItemPrefab, Vector3.zero, Quaternion.identity, playerItemRoot);

            bool isSelf = false;
            // Rank is taken as list position plus one, so the list order is treated as the
            // ranking.
            if (tournamentMembers.members[i].userId.Equals(_fluxManager.client.appuid))
            {
                selfRank = i + 1;
                isSelf = true;
                selfItem = item;
            }
            playerItems.Add(item);

            // The member's position in the sorted list indexes the shuffled colours. For example,
            // the earliest joiner gets colorIndexes[0] and the third gets colorIndexes[2].
            int colorTupleIndex = colorTuples.IndexOf(colorTuples.Find(c => c.userId == tournamentMembers.members[i].userId));
            int colorIndex = colorIndexes[colorTupleIndex];

            item.Init(colorIndex, highScore, lowScore, tournamentMembers.members[i], i + 1, isSelf, isCurrent);
        }

        if (tournamentMembers.members.Count < _tournamentManager.GetTournamentMemberCapacity())
        {
            // Fills the remaining capacity with waiting lanes numbered after the last member; 7
            // members and a capacity of 10 give ranks 8, 9 and 10.
            for (int i = 0; i < _tournamentManager.GetTournamentMemberCapacity() - tournamentMembers.members.Count; i++)
            {
                TournamentPlayerItem item = Instantiate(playerItemPrefab, Vector3.zero, Quaternion.identity, playerItemRoot);
                item.Init(0, highScore, lowScore, null, tournamentMembers.members.Count + i + 1, false, isCurrent);
            }
        }

        normalHeader.SetActive(isCurrent);
        resultsHeader.SetActive(!isCurrent);

        infoButton.SetActive(isCurrent);
        closeButton.SetActive(isCurrent);

        if (isCurrent)
        {

        }
        else
        {
            finishedInfoText.text = _localizationManager.GetLocalizedString("ui.popup.tournament.detailpopup.finishedinfo", "Amount", selfRank.ToString());

            scrollRect.horizontal = false;

            // Blocks clicks until WaitAndEnableClick clears the flag four seconds later.
            isClicked = true;
            StartCoroutine(WaitAndEnableClick());
        }

        float normalizedPosX = 0;
        // Picks the final scroll position. Ranks 1 to 5 stay at the left edge (0), ranks 6 to 8
        // step across to 0.33, 0.56 and 0.79, and ranks 9 and 10 go to the right edge. Any other
        // value, including a selfRank of 0, stays at 0.
        switch (selfRank)
        {
            case 1:
            case 2:
            case 3:
            case 4:
            case 5:
                break;
            case 6:
                normalizedPosX = 0.33f;
                break;
            case 7:
                normalizedPosX = 0.56f;
                break;
            case 8:
                normalizedPosX = 0.79f;
                break;
            case 9:
            case 10:
                normalizedPosX = 1;
                break;
            default:
                break;
        }
        //Sıralama DİKKAT
        DOTween.Sequence().AppendInterval(2).InsertCallback(2, () =>
        {
            // Runs at the two-second mark and re-enables the horizontal scroll that the results
            // mode turned off, as the scroll tween appended after the interval begins.
            scrollRect.horizontal = true;
        })
        .Append(scrollRect.DOHorizontalNormalizedPos(normalizedPosX, 2).SetEase(Ease.OutSine));

        if (!isCurrent)
        {
            finishLineAnimator.Play("Finish", -1, 0);
        }

        if (!isCurrent)
        {
            _signalBus.Fire(new TournamentResultsShownSignal());
        }

    }

    public void Init(TournamentMembers tournamentMembers, bool isCurrent)
    {
        this.tournamentMembers = tournamentMembers;
        this.isCurrent = isCurrent;
    }

    /// <summary>
    /// Finishing closes only the live view; a results view stays open.
    /// </summary>
    private void TournamentFinished(TournamentFinishedSignal signal)
    {
        if (isCurrent)
        {
            this.PopupManager.Hide<TournamentDetailPopup>();
        }
    }

    private IEnumerator WaitAndEnableClick()
    {
        yield return new WaitForSeconds(4);
        isClicked = false;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (!isCurrent)
        {
            if (!isClicked)
            {
                isClicked = true;
                finishLineAnimator.Play("Finish_End", -1, 0);

                foreach(TournamentPlayerItem item in playerItems)
                {
                    item.MoveAfterFinish();
                }

                StartCoroutine(WaitAndClosePopup());
            }
        }
    }

    private IEnumerator WaitAndClosePopup()
    {
        yield return new WaitForSeconds(2);

        RewardPack rewardPack;
        // Picks the reward pack by rank: 1 gets gold, 2 silver, 3 bronze, and anything else,
        // including 0, the normal pack.
        if (selfRank == 1)
        {
            rewardPack = _rewardPackManager.Get("Tournament.GoldReward");
        }
        else if (selfRank == 2)
        {
            rewardPack = _rewardPackManager.Get("Tournament.SilverReward");
        }
        else if (selfRank == 3)
        {
            rewardPack = _rewardPackManager.Get("Tournament.BronzeReward");
        }
        else
        {
            rewardPack = _rewardPackManager.Get("Tournament.NormalReward");
        }

        this.PopupManager.Hide<TournamentDetailPopup>();

        // Passes selfItem's giftbox transform to the reward popup; Start sets selfItem only when
        // the local user is found.
        this.PopupManager.Show<TournamentRewardPopup>().Init
        (
            selfRank,
            selfItem.giftboxRT,
            rewardPack
        );
    }

    public override void OnClose()
    {
        base.OnClose();

        _signalBus.TryUnsubscribe<TournamentFinishedSignal>(TournamentFinished);

        // Once results have been seen, the manager's user data is cleared and the tournament
        // reloaded.
        if (!isCurrent)
        {
            _tournamentManager.ClearTournamentUserData();
            _tournamentManager.RefreshTournament();
        }
    }

    public void OnInfoButtonClick()
    {
        if (isCurrent)
        {
            this.PopupManager.Show<TournamentInfoPopup>();
        }
    }

    public void OnCloseButtonClick()
    {
        if (isCurrent)
        {
            this.PopupManager.Hide<TournamentDetailPopup>();
        }
    }

    public override void OnEscapePressed()
    {
        // In the results mode Escape does nothing, leaving the click sequence as the way out.
        if (isCurrent)
        {
            base.OnEscapePressed();
        }
    }

    #region Comparison Classes

    /// <summary>
    /// Pairs a user id with a join time for the colour ordering in Start.
    /// </summary>
    private class ColorTuple
    {
        public string userId;
        public int joinTime;
        public ColorTuple(string userId, int joinTime)
        {
            this.userId = userId;
            this.joinTime = joinTime;
        }
    }

    #endregion
}

/// <summary>
/// Empty signal fired when the results view opens.
/// </summary>
public class TournamentResultsShownSignal
{
}
