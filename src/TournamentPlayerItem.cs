/*
 * One lane of the tournament view. Init fills in the member's score, name, icon and rank badges,
 * or a waiting placeholder when the member is null, then places the vehicle by score and slides
 * the lane up with a per-rank delay. Start reads isCurrent to pick the road-line animation, so
 * Init must come first. In the results mode, the vehicle stops when the lane arrives, and
 * MoveAfterFinish later resumes it and drives the lane further up.
 */
using DG.Tweening;
using FluxCore;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using TMPro;

public class TournamentPlayerItem : MonoBehaviour
{
    #region Inject Properties

    [Inject]
    private com.calnero.localization.LocalizationManager _localizationManager;
    [Inject]
    private TournamentManager _tournamentManager;

    #endregion

    #region Variables
    public RectTransform playerAreaRT;
    public RectTransform playerVehicle;

    public Image userIcon;

    public TextMeshProUGUI playerScoreText;
    public TextMeshProUGUI playerScoreTextSelf;
    public TextMeshProUGUI playerRankText;
    
    public Text playerNameText;

    public GameObject goldRewardIcon;
    public GameObject silverRewardIcon;
    public GameObject bronzeRewardIcon;
    public GameObject normalRewardIcon;

    public GameObject goldRewardRankBg;
    public GameObject silverRewardRankBg;
    public GameObject bronzeRewardRankBg;
    public GameObject normalRewardRankBg;

    public Color selfUserTextColor;
    public Color waitingUserTextColor;

    public GameObject selfUserHighlight;
    
    public Animator roadLinesAnimator;
    public Animator vehicleAnimator;

    public Image usernameBgSpriteRenderer;
    public Image amountAreaBgSpriteRenderer;
    public Image rankAreaBgSpriteRenderer;

    public Sprite selfUserNameBgSprite;
    public Sprite selfAmountAreaBgSprite;
    public Sprite selfRankAreaBgSprite;

    [Header("UserIcons")]
    public List<Sprite> userIcons;
    [System.NonSerialized]
    public RectTransform giftboxRT;

    private bool isCurrent;

    /// <summary>
    /// Animation phase captured when the lane stops, so MoveAfterFinish can replay the idle loop
    /// from it.
    /// </summary>
    private float lastNormalizedTimeofIdleAnim;

    #endregion

    #region Unity Methods

    public void Init(int color, int maxScore, int minScore, TournamentMember tournamentMember, int rank, bool isSelf, bool isCurrent)
    {
        this.isCurrent = isCurrent;

        if (tournamentMember != null)
        {
            playerVehicle.gameObject.SetActive(true);
            playerScoreText.text = tournamentMember.score.ToString();
            playerScoreText.gameObject.SetActive(!isSelf);
            playerScoreTextSelf.text = tournamentMember.score.ToString();
            playerScoreTextSelf.gameObject.SetActive(isSelf);
            playerNameText.text = _localizationManager.GetLocalizedString(tournamentMember.username);
            userIcon.sprite = userIcons[color];

            // Maps the score into 0..1 across the group's range. The divisor is at least 1, so
            // equal scores all give 0. For example, min 100, max 300 and score 200 give 0.5, half
            // the lane height.
            float userPercentile = ((float)tournamentMember.score - minScore) / Mathf.Max((float)maxScore - minScore, 1f);
            float laneHeight = playerAreaRT.sizeDelta.y;
            float positionY = userPercentile * laneHeight;
            playerVehicle.SetAnchoredPositionY(positionY);
        }
        else
        {
            playerVehicle.gameObject.SetActive(false);
            playerScoreText.text = string.Empty;
            playerNameText.text = _localizationManager.GetLocalizedString("ui.popup.tournament.detailpopup.waiting");
            playerNameText.color = waitingUserTextColor;
        }

        selfUserHighlight.SetActive(isSelf);
        // This branch runs after the name colour is set, so the self colour overrides it.
        if (isSelf)
        {
            usernameBgSpriteRenderer.sprite = selfUserNameBgSprite;
            amountAreaBgSpriteRenderer.sprite = selfAmountAreaBgSprite;
            rankAreaBgSpriteRenderer.sprite = selfRankAreaBgSprite;
            playerScoreText.color = selfUserTextColor;
            playerNameText.color = selfUserTextColor;
        }

        playerRankText.text = rank.ToString();

        goldRewardIcon.SetActive(rank == 1);
        silverRewardIcon.SetActive(rank == 2);
        bronzeRewardIcon.SetActive(rank == 3);
        normalRewardIcon.SetActive(rank > 3);
        
        goldRewardRankBg.SetActive(rank == 1);
        silverRewardRankBg.SetActive(rank == 2);
        bronzeRewardRankBg.SetActive(rank == 3);
        normalRewardRankBg.SetActive(rank > 3);

        // Ranks above 3, and any rank below 1, use the normal reward icon.
        switch(rank)
        {
            case 1:
                giftboxRT = goldRewardIcon.GetComponent<RectTransform>();
                break;
            case 2:
                giftboxRT = silverRewardIcon.GetComponent<RectTransform>();
                break;
            case 3:
                giftboxRT = bronzeRewardIcon.GetComponent<RectTransform>();
                break;
            default:
                giftboxRT = normalRewardIcon.GetComponent<RectTransform>();
                break;
        }


        // The last lane, whose rank equals the member capacity, hides its road lines.
        if (rank == _tournamentManager.GetTournamentMemberCapacity())
        {
            roadLinesAnimator.gameObject.SetActive(false);
        }

        // Drops the lane 600 units and tweens it back up by the same relative amount, each rank
        // starting 0.25 s after the one before. For example, rank 4 waits 0.75 s, then rises over
        // 1.5 s.
        playerAreaRT.SetAnchoredPositionY(playerAreaRT.anchoredPosition.y - 600);
        DOTween.Sequence()
            .AppendInterval((rank - 1) * 0.25f)
            .Append(playerAreaRT.DOAnchorPosY(600, 1.5f).SetRelative().SetEase(Ease.OutSine))
            .OnComplete(() => 
            {
                if (!isCurrent)
                {
                    vehicleAnimator.Play("Stop");
                    // Stores the layer-0 normalizedTime read straight after Play("Stop");
                    // MoveAfterFinish passes this value back when replaying Idle.
                    lastNormalizedTimeofIdleAnim = vehicleAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime;
                }
            });
    }

    private void Start()
    {
        // The random start phase keeps the vehicles of different lanes out of step.
        vehicleAnimator.Play("Idle", -1, UnityEngine.Random.Range(0f, 1f));
        if (isCurrent)
        {
            roadLinesAnimator.Play("Idle", -1, 0);
        }
        else
        {
            roadLinesAnimator.Play("Finish", -1, 0);
        }
    }

    public void MoveAfterFinish()
    {
        vehicleAnimator.Play("Idle", -1, lastNormalizedTimeofIdleAnim);
        // Moves the lane a further 1000 units up from where it is, easing in over 1.5 s.
        DOTween.Sequence()
            .Append(playerAreaRT.DOAnchorPosY(1000, 1.5f).SetRelative().SetEase(Ease.InSine));
    }
    #endregion
}
