/*
 * Presents a special offer with its rewards, description, original and discounted price, and buy
 * and close buttons. Start uses the manager's active offer, or else takes the first popup
 * parameter and activates it. It converts the payment package into rewards and picks a single or
 * multiple layout around one main coin or life reward. Any exception during setup is logged and
 * closes the popup. While the popup is open, an offer signal can disable buying; OnClose shows the
 * HUD and characters again and unsubscribes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.calnero.localization.ui;
using DG.Tweening;
using FluxCore.DataGenerator;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class SpecialOfferPopup : BasePopup
{
    [Inject]
    private SignalBus _signalBus;

    [Inject]
    private SpecialOfferManager _specialOfferManager;

    [Inject]
    private FluxCore.FluxPaymentManager _fluxPaymentManager;

    [Inject]
    private SceneResourceHolder _sceneResourceHolder;

    [Inject]
    private CharacterManager _characterManager;

    [Inject]
    private FluxCore.DataGenerator.DataManager _dataManager;

    [Inject]
    private com.calnero.localization.LocalizationManager _localizationManager;

    [SerializeField]
    protected RectTransform MainContainer;

    [SerializeField]
    protected GameObject SingleLayout;

    [SerializeField]
    protected GameObject MultipleLayout;

    [SerializeField]
    protected Button BuyButton;

    [SerializeField]
    protected Button CloseButton;

    [SerializeField]
    protected TMPro.TextMeshProUGUI OldPrice;

    [SerializeField]
    protected TMPro.TextMeshProUGUI NewPrice;

    [SerializeField]
    protected TMPro.TextMeshProUGUI Description;

    [SerializeField]
    protected LocalizedLabelUI OffAmount;

    [SerializeField]
    private SpecialOfferBoosterLayout SpecialOfferBoosterLayout;

    [SerializeField]
    private SpecialOfferCoinAndLifeLayout SpecialOfferCoinAndLifeLayoutSingle;

    [SerializeField]
    private SpecialOfferCoinAndLifeLayout SpecialOfferCoinAndLifeLayoutDouble1;

    [SerializeField]
    private SpecialOfferCoinAndLifeLayout SpecialOfferCoinAndLifeLayoutDouble2;

    /// <summary>
    /// Set in Start, then read by the signal handler and the buy button.
    /// </summary>
    private SpecialOffer _specialOffer;

    protected void Start()
    {
        // All setup is inside one try, so any failure below ends in the catch, which logs it and
        // closes the popup.
        try
        {
            _sceneResourceHolder.Hud.Hide(nameof(SpecialOfferPopup));
            _characterManager.HideCharacters(nameof(SpecialOfferPopup));

            CloseButton.onClick.AddListener(OnCloseButtonClicked);
            BuyButton.onClick.AddListener(OnBuyButtonClicked);
            _signalBus.Subscribe<SpecialOfferSignal>(OnSpecialOfferChanged);

            if (_specialOfferManager.HaveActiveOffer())
            {
                _specialOffer = _specialOfferManager.GetActiveSpecialOffer();
            }
            else
            {
                // The parameter is cast with as, so anything other than a SpecialOffer becomes
                // null and the next access throws into the catch.
                _specialOffer = Data.Parameters[0] as SpecialOffer;
                _specialOfferManager.ActivateSpecialOffer(_specialOffer);
            }

            Core.Model.Package package = _specialOffer.PaymentPackage;

            PaymentHandler.PackageToExchange(package, out List<com.calnero.managers.exchangeManager.ExchangeData> rewards);

            // An offer with no rewards is treated as invalid and closes the popup.
            if (rewards.Count == 0)
            {
                throw new ArgumentException();
            }

            FluxCommonData fluxCommonData = _dataManager.GetData<FluxCommonData>("Common");
            // Fills the PlayerName and PetName placeholders of the description from the common
            // player data.
            Description.text = _localizationManager.GetLocalizedString(_specialOffer.Description, "PlayerName", fluxCommonData.Name, "PetName", fluxCommonData.PetName);

            FluxCore.PackageInfo info = _fluxPaymentManager.GetProductInfo(package);

            float newPriceFloat = (float)info.localizedPrice;
            // Derives the pre-discount price from the percentage, as new × 100 / (100 − off). For
            // example, 4.99 at 50 off gives 9.98. It is rounded up to two decimals and shown in N2
            // number format, while the new price uses the store's localized string.
            float oldPriceFloat = newPriceFloat * (100f / (100 - _specialOffer.OffAmount)); 

            OldPrice.text = oldPriceFloat.RoundUp(2).ToString("N2");

            NewPrice.text = info.localizedPriceString;
            OffAmount.SetReplacementList("OffAmount", _specialOffer.OffAmount.ToString());

            PackageAppData appData = package.GetAppData();

            Sprite packageSprite = null;

            // A package sprite is only loaded when the app data names one; otherwise null reaches
            // the coin layout.
            if (!string.IsNullOrEmpty(appData.SpriteName))
            {
                UnityEngine.U2D.SpriteAtlas atlas = Resources.Load<UnityEngine.U2D.SpriteAtlas>("Atlases/BankPackageIcons");
                packageSprite = atlas.GetSprite(appData.SpriteName);
            }

            // The main reward is the coin card if present, otherwise the unlimited-life reward;
            // with neither, setup throws.
            com.calnero.managers.exchangeManager.ExchangeData mainExchangeData = rewards.Find(e => e.Type == ExchangeType.card && e.SubType == (int)CardType.coin);

            if (mainExchangeData == null)
            {
                mainExchangeData = rewards.Find(e => e.Type == ExchangeType.unlimited && e.SubType == (int)UnlimitedType.life);
            }

            if (mainExchangeData == null)
            {
                throw new ArgumentException();
            }

            // One reward uses the single layout. Two or more use the multiple layout with the main
            // reward in the first slot.
            if (rewards.Count == 1)
            {
                SetSingleLayout();
                SpecialOfferCoinAndLifeLayoutSingle.SetData(packageSprite, mainExchangeData);
            }
            else
            {
                SetMultipleLayout();
                SpecialOfferCoinAndLifeLayoutDouble1.SetData(packageSprite, mainExchangeData);

                // Every reward other than the chosen main one.
                List<com.calnero.managers.exchangeManager.ExchangeData> otherData = rewards.Where(e => e != mainExchangeData).ToList();

                // Exactly one other reward with a subtype equal to BoosterType.max goes to the
                // second coin/life slot with no package sprite. That slot throws unless the reward
                // is a coin card or unlimited life. Any other set goes to the booster layout,
                // which accepts one to four.
                if (otherData.Count == 1 && otherData[0].SubType == (int)BoosterType.max)
                {
                    SpecialOfferBoosterLayout.gameObject.SetActive(false);
                    SpecialOfferCoinAndLifeLayoutDouble2.gameObject.SetActive(true);

                    SpecialOfferCoinAndLifeLayoutDouble2.SetData(null, otherData[0]);
                }
                else
                {
                    SpecialOfferCoinAndLifeLayoutDouble2.gameObject.SetActive(false);
                    SpecialOfferBoosterLayout.gameObject.SetActive(true);

                    SpecialOfferBoosterLayout.Init(otherData);
                }
            }
        }
        catch (Exception e)
        {
            Debug.LogException(e);
            OnCloseButtonClicked();
        }
    }

    /// <summary>
    /// The NaughtyAttributes button lets the layout be switched from the inspector; single is 900
    /// wide and multiple 1075, keeping the current height.
    /// </summary>
    [NaughtyAttributes.Button()]
    private void SetSingleLayout()
    {
        SingleLayout.SetActive(true);
        MultipleLayout.SetActive(false);
        MainContainer.sizeDelta = new Vector2(900f, MainContainer.sizeDelta.y);
    }

    [NaughtyAttributes.Button()]
    private void SetMultipleLayout()
    {
        SingleLayout.SetActive(false);
        MultipleLayout.SetActive(true);
        MainContainer.sizeDelta = new Vector2(1075f, MainContainer.sizeDelta.y);
    }

    public override void OnClose()
    {
        base.OnClose();

        // Uses Unity's object bool check, so a destroyed or missing holder is skipped.
        if (_sceneResourceHolder)
        {
            _sceneResourceHolder.Hud.Show(nameof(SpecialOfferPopup));
        }

        if (_characterManager != null)
        {
            _characterManager.ShowCharacters(nameof(SpecialOfferPopup));
        }

        _signalBus.Unsubscribe<SpecialOfferSignal>(OnSpecialOfferChanged);
    }

    private void OnSpecialOfferChanged(SpecialOfferSignal specialOfferSignal)
    {
        // Only a signal for this same offer with IsStarted false disables buying; nothing here
        // re-enables the button.
        if (_specialOffer.Id == specialOfferSignal.SpecialOffer.Id && !specialOfferSignal.IsStarted)
        {
            BuyButton.interactable = false;
        }
    }

    private void OnCloseButtonClicked()
    {
        PopupManager.Hide<SpecialOfferPopup>();
    }

    private void OnBuyButtonClicked()
    {
        // When payments are not ready, a no-connection popup opens and the offer stays open.
        if (_fluxPaymentManager.IsInAppPaymentReady)
        {
            // The purchase is started and the popup closes at once, without waiting for its
            // result.
            _fluxPaymentManager.BuyPackage(_specialOffer.PaymentPackage);
            OnCloseButtonClicked();
        }
        else
        {
            PopupManager.Show<NoConnectionPopup>();
        }
    }
}
