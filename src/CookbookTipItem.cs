/*
 * Displays one tip row by setting the given localization key on its label.
 */
using com.calnero.localization.ui;
using UnityEngine;

public class CookbookTipItem : MonoBehaviour
{
    [SerializeField]
    LocalizedLabelUI Label;

    public void SetKey(string text)
    {
        Label.SetLocalizationTextKey(text);
    }
}
