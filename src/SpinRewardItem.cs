/*
 * One reward icon in the jackpot popup. Init shows the reward sprite and an "x" amount. FlyTween
 * jumps the icon to the HUD terminal for its reward type, passes the reward to SubmitExchange on
 * landing, and destroys the item.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class SpinRewardItem : MonoBehaviour
{
    [SerializeField]
    private Image Image;

    [SerializeField]
    private Text Text;

    [Inject]
    private com.calnero.managers.exchangeManager.ExchangeManager _exchangeManager;
    
    private com.calnero.managers.exchangeManager.ExchangeData _exchangeData;
    
    private void OnValidate()
    {
        // Runs in the editor, picking this object's Image and the first child Text, including
        // inactive ones, and hiding that text.
        Image = GetComponent<Image>();
        Text = GetComponentInChildren<Text>(true);
        Text.gameObject.SetActive(false);
    }

    public void Init(com.calnero.managers.exchangeManager.ExchangeData exchangeData)
    {
        _exchangeData = exchangeData;
        Image.sprite = exchangeData.GetSprite();
        Text.text = "x" + exchangeData.Value;
    }
    
    public void FlyTween()
    {
        Vector3 targetPosition;
        // Coins fly to the coin terminal, unlimited life to the life terminal, and every other
        // reward to the level terminal.
        if (_exchangeData.Type == ExchangeType.card && _exchangeData.SubType == (int)CardType.coin)
        {
            targetPosition = DropFloatController.Terminals[DropFloatTerminalType.Coin].transform.position;
        }
        else if (_exchangeData.Type == ExchangeType.unlimited && _exchangeData.SubType == (int)UnlimitedType.life)
        {
            targetPosition = DropFloatController.Terminals[DropFloatTerminalType.Life].transform.position;
        }
        else
        {
            targetPosition = DropFloatController.Terminals[DropFloatTerminalType.Level].transform.position;
        }

        (Image.transform as RectTransform).DOSizeDelta(110 * Vector2.one, 0.75F);

        // The resize and the single 2.0-power jump both last 0.75 s, so the icon finishes
        // shrinking as it lands; submission and destruction wait for the jump to complete.
        Image.transform.DOJump(targetPosition, 2.0F, 1, 0.75F).OnComplete(
            () =>
            {
                _exchangeManager.SubmitExchange(_exchangeData, (int)LogAction.SpinReward, 0);
                Destroy(gameObject);
            });
    }
}
