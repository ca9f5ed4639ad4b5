/*
 * Shows an ordinary spin reward: the first reward's sprite and the package text with its
 * [[minutes]] placeholder localized. A click or Escape flies the image to a HUD terminal and hides
 * both this popup and the spin popup at once; every reward in the package is submitted when the
 * image lands. Init must run before Start.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Zenject;

public class SpinRewardPopup : BasePopup, IPointerClickHandler
{
    [Inject]
    private com.calnero.managers.exchangeManager.ExchangeManager _exchangeManager;

    [Inject]
    private CharacterManager _characterManager;

    [Inject]
    private com.calnero.localization.LocalizationManager _localizationManager;

    [SerializeField]
    private Image Image;

    [SerializeField]
    private Text Text;

    private SpinPackage _package;

    /// <summary>
    /// Makes the click handler run only once, so a second click or Escape cannot start another
    /// flight.
    /// </summary>
    private bool _closing;

    public void Init(SpinPackage package)
    {
        _package = package;
    }

    private void Start()
    {
        _characterManager.HideCharacters(nameof(SpinRewardPopup));
        Image.sprite = _package.Rewards[0].GetSprite();
        // Replaces the [[minutes]] placeholder with the localized plural minute word.
        Text.text = _package.Text.Replace("[[minutes]]", _localizationManager.GetLocalizedString("ui.time.single.minute.plural"));
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (_closing)
        {
            return;
        }

        _closing = true;
        // Moves the image under the popup's grandparent so it is no longer a child of this popup
        // when the popup is hidden while the image flies.
        Image.transform.parent = transform.parent.parent;
        Vector3 targetPosition;
        // The target is chosen from the first reward only, although every reward is submitted on
        // landing.
        if (_package.Rewards[0].Type == ExchangeType.card && _package.Rewards[0].SubType == (int)CardType.coin)
        {
            targetPosition = DropFloatController.Terminals[DropFloatTerminalType.Coin].transform.position;
        }
        else if (_package.Rewards[0].Type == ExchangeType.unlimited && _package.Rewards[0].SubType == (int)UnlimitedType.life)
        {
            targetPosition = DropFloatController.Terminals[DropFloatTerminalType.Life].transform.position;
        }
        else
        {
            targetPosition = DropFloatController.Terminals[DropFloatTerminalType.Level].transform.position;
        }
        
        (Image.transform as RectTransform).DOSizeDelta(110 * Vector2.one, 0.75F);

        // The resize and the jump both last 0.75 s; rewards are submitted and the image destroyed
        // only when the jump completes.
        Image.transform.DOJump(targetPosition, 2.0F, 1, 0.75F).OnComplete(
            () =>
            {
                _package.Rewards.ForEach(reward => _exchangeManager.SubmitExchange(reward, (int)LogAction.SpinReward, 0));
                Destroy(Image.gameObject);
            });
        
        // Both popups are hidden right away, while the image is still flying.
        PopupManager.Hide<SpinRewardPopup>();
        PopupManager.Hide<SpinPopup>();
    }

    public override void OnClose()
    {
        base.OnClose();
        _characterManager.ShowCharacters(nameof(SpinRewardPopup));
    }

    public override void OnEscapePressed()
    {
        OnPointerClick(null);
    }
}
