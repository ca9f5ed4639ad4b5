/*
 * Shows one exchange inside a bank package: its sprite, plus either an "x" amount label or, for
 * unlimited life, a localized duration text.
 */
using com.calnero.localization.ui;
using com.calnero.managers.exchangeManager;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BankPackageItem : MonoBehaviour
{
    [SerializeField]
    protected Image ItemImage;

    [SerializeField]
    protected TextMeshProUGUI ItemAmount;

    [SerializeField]
    protected LocalizedLabelUI UnlimitedLifeLocalizedLabelUi;

    public void SetData(ExchangeData exchange)
    {
        if (exchange.Type == ExchangeType.UnlimitedLife)
        {
            // The Time replacement is Value divided by 3600, so a Value of 7200 gives "2".
            UnlimitedLifeLocalizedLabelUi.SetReplacementList("Time", (exchange.Value / 3600).ToString());
            UnlimitedLifeLocalizedLabelUi.SetLocalizationTextKey("ui.popup.bank.unlimited");
        }
        else
        {
            // A Value of 25 is shown as "x25"; this label is left unchanged for unlimited life.
            ItemAmount.text = "x" + exchange.Value.ToString();
        }
        ItemImage.sprite = exchange.GetSprite();
    }


}
