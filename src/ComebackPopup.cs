/*
 * Shows the comeback reward's duration and handles its claim. On claim, a life icon jumps from the
 * popup toward the on-screen LifeImage, and only then is the reward granted through
 * ComebackManager and the popup closed. The duration shown comes from the same configuration key
 * and cheat override that ComebackManager reads.
 */
using System;
using DG.Tweening;
using com.calnero.localization;
using com.calnero.localization.ui;
using com.calnero.managers.cheatManager;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class ComebackPopup : BasePopup
{
    [Inject]
    private ComebackManager _comebackManager;

    [Inject]
    private GameConfigurationManager _configurationManager;

    [Inject]
    private CharacterManager _characterManager;

    [Inject]
    private LocalizationManager _localizationManager;

    [Inject]
    private CheatManager _cheatManager;

    [SerializeField]
    private float AnimationDuration = 1f;

    [SerializeField]
    private TimeSpanUI DurationTimeSpanUI;

    [SerializeField]
    private Button ClaimButton;

    [SerializeField]
    private GameObject UnlimitedLifeTweenPrefab;
    
    private const string ComebackCheat = "ComebackCheat";
    private const string ComebackCheatDuration = "ComebackCheatDuration";

    // Use this for initialization
    private void Start()
    {
        ClaimButton.onClick.AddListener(Claim);

        var lifeDuration = _configurationManager.GetIntConfiguration("Comeback.LifeDuration", 30);

        if (_cheatManager.CanCheat() && PlayerPrefs.GetInt(ComebackCheat) == 1)
        {
            lifeDuration = PlayerPrefs.GetInt(ComebackCheatDuration);
        }

        DurationTimeSpanUI.SetTimeSpan(TimeSpan.FromMinutes(lifeDuration));

        _characterManager.HideCharacters("ComebackPopup");
    }

    private void Claim()
    {
        // Disabling the button stops a second click from starting another tween and granting the
        // reward again.
        ClaimButton.enabled = false;

        var lifeImage = GameObject.Find("LifeImage");
        var lifeTween = Instantiate(UnlimitedLifeTweenPrefab, transform);
        
        // Granting the reward, hiding the popup, restoring the characters hidden in Start and
        // destroying the tween object all wait until the jump (one second by default) finishes.
        lifeTween.transform.DOJumpVertical(lifeImage.transform.position, 1f, 1, AnimationDuration)
            .OnComplete(() =>
            {
                _comebackManager.GiveReward();

                PopupManager.Hide<ComebackPopup>();

                _characterManager.ShowCharacters("ComebackPopup");

                Destroy(lifeTween.gameObject);
            });
    }
}
