/*
 * Builds the bank popup from the payment manager's package list. If payment isn't ready, it logs
 * and shows a NoConnectionPopup whose callback hides this popup. Otherwise it reads day and spend
 * thresholds from configuration, creates one row per starter pack or pack and per coin package,
 * and hides all but a few rows based on recent payment and total spend. Both paths then wire the
 * buttons, subscribe to payment signals and run a HUD tween that OnClose reverses. The More button
 * starts an animator transition whose animation event calls OnMoreButtonClicked, which reveals
 * every row and resizes the scroll content.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Core.Model;
using DG.Tweening;
using FluxCore;
using com.calnero.managers;
using Zenject;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.U2D;
using FluxCore.Adaptors;

public class BankPopup : BasePopup
{
	[Inject] private FluxPaymentManager _fluxPaymentManager;
	[Inject] private SceneResourceHolder _sceneResourceHolder;
	[Inject] private SignalBus _signalBus;
	[Inject] private GameConfigurationManager _configurationManager;
	/// <summary>
	/// Optional injection, so each use below checks for null.
	/// </summary>
	[InjectOptional] private CharacterManager _characterManager;

	private const string PopupName = "BankPopup";

	[SerializeField] protected Button CloseButton = null;
	[SerializeField] protected LayoutGroup SpecialPackageLayout = null;
	[SerializeField] protected LayoutGroup BankPackageLayout = null;
	[SerializeField] protected RectTransform ContainerTransform = null;
	[SerializeField] protected ScrollRect ScrollController = null;
	[SerializeField] protected Button MoreButton = null;
	[SerializeField] protected GameObject MoreButtonContainer = null;

    [Header("Prefabs")]
    [SerializeField] protected BankPackage BankPackagePrefab = null;
    [SerializeField] protected BankSpecialPackage SpecialPackagePrefab = null;

    private readonly List<BankSpecialPackage> _bankSpecialPackages = new List<BankSpecialPackage>();
    /// <summary>
    /// Kept parallel to _bankSpecialPackages: index i in both lists belongs to the same row.
    /// </summary>
    private readonly List<Animator> _bankSpecialPackagesAnimators = new List<Animator>();
    private readonly List<BankPackage> _bankPackages = new List<BankPackage>();

    private DG.Tweening.Sequence _hudOpenSequence;
    /// <summary>
    /// Set when the starter pack row is moved to the front, so OnMoreButtonClicked can move it back
    /// to the end.
    /// </summary>
    private bool isStarterPackHighlighted;

    protected void Start()
    {
        if (!_fluxPaymentManager.IsReady() || !_fluxPaymentManager.HasInAppPackageInfos)
        {
            LogManager.sendLogEvent("BankPopup could not start. PackageInfos not available.", LogPriority.FailWithoutMessage, PopupName, "Start", new Dictionary<string, object>()
            {
                {"InAppPaymentDisabled", _fluxPaymentManager.IsInAppPaymentDisabled},
                {"HasInAppPackageInfos", _fluxPaymentManager.HasInAppPackageInfos}
            });

            // This failure path still falls through to the common button, signal and HUD setup
            // after the if/else.
            MoreButtonContainer.gameObject.SetActive(false);

            PopupManager.Show<NoConnectionPopup>(delegate
            {
                PopupManager.Hide<BankPopup>();
            });
        }
        else
        {
            // Defaults apply when a key is missing: a 7-day payment window and spend points of 5
            // and 10.
            int bankDay = _configurationManager.GetIntConfiguration("BankPackage.Days", 7);
            int bankFirstStep = _configurationManager.GetIntConfiguration("BankPackage.FirstPaymentPoint", 5);
            int bankSecondStep = _configurationManager.GetIntConfiguration("BankPackage.SecondPaymentPoint", 10);


            int userTotalPayment = _fluxPaymentManager.GetTotalPayment();
            // With no recorded payment time, 0 seconds is converted, giving the epoch, so the day
            // check below fails.
            DateTime lastPaymentDate = _fluxPaymentManager.GetLastPaymentTime().GetValueOrDefault(0).SecondsToDateTime();

            // True only for a paying user whose last payment is newer than bankDay days of server
            // time. For example, a total of 3 with a payment 2 days ago and bankDay 7 gives true.
            bool hasValidPayment = userTotalPayment > 0 && (Timestamp.GetServerDateTime() - lastPaymentDate).TotalDays < bankDay;

            List<Core.Model.Package> packages = _fluxPaymentManager.GetPackages(null);

            // At most one starter pack is kept, the one with the lowest displayOrder, and it goes
            // first in the list.
            var specialPackages = packages.Where(p => p.category == "starter_pack").OrderBy(p => p.displayOrder).Take(1).ToList();

            bool isStarterPackActive = specialPackages.Count == 1;

            // Regular packs follow in displayOrder. While a starter pack is present, packs whose
            // app data has AfterStarterPack are left out.
            specialPackages.AddRange(packages.Where(p =>
                {
                    if (!isStarterPackActive) return p.category == "pack";

                    PackageAppData appData = p.GetAppData();
                    return p.category == "pack" && !appData.AfterStarterPack;
                }
            ).OrderBy(p => p.displayOrder).ToList());

            if (hasValidPayment)
            {
                // Reversing puts the highest displayOrder pack first and moves the starter pack,
                // if any, to the last index.
                specialPackages.Reverse();
            }

            var bankPackages = packages.Where(p => p.category == "coin").OrderBy(p => p.displayOrder).ToList();

            foreach (Core.Model.Package package in specialPackages)
            {
                var specialPackageInstance = Instantiate(SpecialPackagePrefab, SpecialPackageLayout.transform);

                specialPackageInstance.Init(package, _fluxPaymentManager, this);

                _bankSpecialPackages.Add(specialPackageInstance);
                _bankSpecialPackagesAnimators.Add(specialPackageInstance.GetComponent<Animator>());
            }

            foreach (Core.Model.Package package in bankPackages)
            {
                var bankPackageInstance = Instantiate(BankPackagePrefab, BankPackageLayout.transform);

                bankPackageInstance.Init(package, _fluxPaymentManager, this);

                _bankPackages.Add(bankPackageInstance);
            }

            int specialPackageActiveCount = 0;
            // Spend tier: 0 below bankFirstStep, 1 from bankFirstStep up to bankSecondStep, 2 from
            // bankSecondStep. With defaults, a total of 7 gives 1 and 12 gives 2.
            int offset = 0;

            // hide unnecessary special packages
            if (userTotalPayment >= bankFirstStep && userTotalPayment < bankSecondStep)
            {
                offset = 1;
            }
            else if (userTotalPayment >= bankSecondStep)
            {
                offset = 2;
            }

            for (int i = 0; i < _bankSpecialPackages.Count; i++)
            {
                // Without a valid payment, indices 0 and 1 stay visible. With one, at most two
                // rows with index above Count-3-offset stay. For example, Count 6 and offset 1
                // give a bound of 2, so rows 3 and 4 show and row 5 is hidden.
                if (!hasValidPayment && i < 2 || hasValidPayment && i > _bankSpecialPackages.Count - 3 - offset && specialPackageActiveCount < 2)
                {
                    specialPackageActiveCount++;

                    // Playing from normalized time 0 and updating by 0 applies the highlight pose
                    // in this same frame.
                    _bankSpecialPackagesAnimators[i].Play("Highlight", -1, 0);
                    _bankSpecialPackagesAnimators[i].Update(0);
                }
                else
                {
                    _bankSpecialPackages[i].gameObject.SetActive(false);
                }
            }

            // Only in tier 0 do the last two rows stay visible after reversal, and the last one is
            // the starter pack. It is moved to the first sibling so it appears in front.
            if (hasValidPayment && isStarterPackActive && offset == 0)
            {
                isStarterPackHighlighted = true;

                _bankSpecialPackages[_bankSpecialPackages.Count - 1].gameObject.transform.SetAsFirstSibling();
            }

            specialPackageActiveCount = 0;
            // The coin tier shift applies only to users with a valid payment.
            offset = hasValidPayment ? offset : 0;

            // Shows three coin rows starting at index offset. For example, offset 2 keeps rows 2,
            // 3 and 4 and hides the rest.
            for (int i = 0; i < _bankPackages.Count; i++)
            {
                if (i >= offset && specialPackageActiveCount < 3)
                {
                    specialPackageActiveCount++;
                }
                else
                {
                    _bankPackages[i].gameObject.SetActive(false);
                }
            }
        }

        // Keeps the More button container after its siblings, behind any rows instantiated into
        // the same parent.
        MoreButtonContainer.transform.SetAsLastSibling();
        MoreButton.onClick.AddListener(OnMoreButtonAnimation);
        CloseButton.onClick.AddListener(OnCloseClicked);

        _signalBus.Subscribe<PaymentSuccessSignal>(OnPaymentSuccess);
        _signalBus.Subscribe<PaymentFailSignal>(OnPaymentFailed);

        // HUD interactions are disabled here and only re-enabled in OnDestroy.
        if (_sceneResourceHolder.Hud != null)
        {
            _sceneResourceHolder.Hud.DisableInteractions(PopupName);

            // Hides the HUD, moves it above the popups, then after 0.25 s shows it again with only
            // the top part in coin-only mode.
            _hudOpenSequence = DOTween.Sequence()
            .AppendCallback(() =>
            {
                _sceneResourceHolder.Hud.Hide(PopupName);

                _sceneResourceHolder.Hud.HideSettingsButton(PopupName);
                _sceneResourceHolder.Hud.SetChildIndexTopOfPopups(PopupName);
            })
            .AppendInterval(0.25f)
            .AppendCallback(() =>
                {
                    _sceneResourceHolder.Hud.Show(PopupName);
                    _sceneResourceHolder.Hud.HideAllExceptTop(PopupName);
                    _sceneResourceHolder.Hud.SetCoinOnlyMode(PopupName);
                }
            );
        }

        if (_characterManager != null)
        {
            _characterManager.HideCharacters(Data.Name);
        }
    }

    public override void OnClose()
    {
        base.OnClose();

        // TryUnsubscribe tolerates a handler that was never subscribed.
        _signalBus.TryUnsubscribe<PaymentFailSignal>(OnPaymentFailed);
        _signalBus.TryUnsubscribe<PaymentSuccessSignal>(OnPaymentSuccess);

        if (_sceneResourceHolder.Hud != null)
        {
            // Ends the open sequence before the reverse sequence starts, so the two don't overlap.
            _hudOpenSequence.Complete();

            DOTween.Sequence()
            .AppendCallback(() =>
            {
                _sceneResourceHolder.Hud.Hide(PopupName);
            })
            .AppendInterval(0.25f)
            .AppendCallback(() =>
                {
                    _sceneResourceHolder.Hud.Show(PopupName);
                    _sceneResourceHolder.Hud.ShowSettingsButton(PopupName);

                    // Mirrors the open sequence: the HUD goes back below the popups and leaves
                    // coin-only mode.
                    _sceneResourceHolder.Hud.SetChildIndexBelowOfPopups(PopupName);

                    _sceneResourceHolder.Hud.ShowAllExceptTop(PopupName);
                    _sceneResourceHolder.Hud.ResetCoinOnlyMode(PopupName);
                }
            );
        }

        if (_characterManager != null)
        {
            _characterManager.ShowCharacters(Data.Name);
        }
    }

    private void OnDestroy()
    {
        // The base call logs and runs OnClose when the popup is destroyed without closing first.
        base.OnDestroy();
        if(_sceneResourceHolder.Hud != null)
        {
            _sceneResourceHolder.Hud.EnableInteractions(PopupName);
        }
    }

    public void BlockButtons()
    {
        // Shows the loading panel and disables the close button and each row's button while a
        // purchase is pending.
        LoadingPanel.Show();
        CloseButton.enabled = false;

        foreach (var item in _bankPackages)
        {
            item.BlockButton();
        }

        foreach (var item in _bankSpecialPackages)
        {
            item.BlockButton();
        }
    }

    public void UnblockButtons()
    {
        // Undoes BlockButtons. The payment success and failure signals both lead here.
        LoadingPanel.Hide();
        CloseButton.enabled = true;

        foreach (var item in _bankPackages)
        {
            item.EnableButton();
        }

        foreach (var item in _bankSpecialPackages)
        {
            item.EnableButton();
        }
    }

    private void OnCloseClicked()
    {
        PopupManager.Hide<BankPopup>();
    }

    private void OnMoreButtonAnimation()
    {
        // Only sets the animator flag. The actual reveal runs when the animation calls
        // OnMoreButtonClicked.
        this.Animator.SetBool("MoreButtonClicked", true);
    }

    // called from Animation
    private void OnMoreButtonClicked()
    {
        // Enables horizontal scrolling once every row is shown.
        MoreButtonContainer.SetActive(false);
        ScrollController.horizontal = true;

        if (isStarterPackHighlighted)
        {
            // Returns the highlighted starter pack to the end, its position after reversal.
            _bankSpecialPackages[_bankSpecialPackages.Count - 1].gameObject.transform.SetAsLastSibling();    
        }

        for (int i = 0; i < _bankSpecialPackages.Count; i++)
        {
            var bankSpecialPackage = _bankSpecialPackages[i].gameObject;

            bankSpecialPackage.SetActive(true);
        }

        for (int i = 0; i < _bankPackages.Count; i++)
        {
            var bankPackage = _bankPackages[i].gameObject;

            bankPackage.SetActive(true);
        }

        RectTransform specialPackageLayoutRectTransform = (RectTransform)SpecialPackageLayout.transform;

        // Each special row is given 410 units of width.
        specialPackageLayoutRectTransform.sizeDelta = new Vector2(_bankSpecialPackages.Count * 410, specialPackageLayoutRectTransform.sizeDelta.y);

        RectTransform bankPackageLayoutRectTransform = (RectTransform)BankPackageLayout.transform;
        // Coin rows sit two per column. For example, 5 packages give ceil(2.5) = 3 columns × 324 =
        // 972.
        bankPackageLayoutRectTransform.sizeDelta = new Vector2(Mathf.CeilToInt((float)_bankPackages.Count / 2) * 324, bankPackageLayoutRectTransform.sizeDelta.y);

        // Places the coin layout directly after the special layout's width.
        bankPackageLayoutRectTransform.anchoredPosition = new Vector2(specialPackageLayoutRectTransform.sizeDelta.x, bankPackageLayoutRectTransform.anchoredPosition.y);

        float scrollContentSizeDeltaX = 0;

        // The content width is the sum of its children's widths. Each child is cast to
        // RectTransform.
        foreach (RectTransform layoutRectTransform in ScrollController.content.transform)
        {
            scrollContentSizeDeltaX += layoutRectTransform.sizeDelta.x;
        }

        ScrollController.content.sizeDelta = new Vector2(scrollContentSizeDeltaX, ScrollController.content.sizeDelta.y);

        // Turning the content off and on again makes it take up the new sizes.
        ScrollController.content.gameObject.SetActive(false);
        ScrollController.content.gameObject.SetActive(true);

        // Clears the flag so the More transition doesn't fire again.
        this.Animator.SetBool("MoreButtonClicked", false);

        StartCoroutine(SpecialPackageAnimations());
    }

    private IEnumerator SpecialPackageAnimations()
    {
        // animation;
        for (int i = 0; i < _bankSpecialPackagesAnimators.Count; i++)
        {
            // The first two rows play "EnterFirst" and the others play "Enter", each applied at
            // once by Update(0).
            _bankSpecialPackagesAnimators[i].Play(i < 2 ? "EnterFirst" : "Enter", -1, 0);
            _bankSpecialPackagesAnimators[i].Update(0);

            // The wait is 0 frames after the first two rows and 3 frames after each later row,
            // which staggers the entrances.
            yield return new WaitForFrame(i < 2 ? 0 : 3);
        }
    }

    public void OnPaymentSuccess(PaymentSuccessSignal data)
    {
        UnblockButtons();

        // A starter pack purchase also closes the popup.
        if (data.Package.category == "starter_pack")
        {
            OnCloseClicked();
        }
    }

    public void OnPaymentFailed(PaymentFailSignal data)
    {
        UnblockButtons();
    }
}
