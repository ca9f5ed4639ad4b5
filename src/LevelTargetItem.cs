/*
 * Fills one goal entry of the pre-level target panel: the localized singular name of the target
 * type, its goal count and its matching icon.
 */
using FluxCore;
using Match3;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using com.calnero.localization;

public class LevelTargetItem : MonoBehaviour
{
    [SerializeField] private Image Image;
    [SerializeField] private TextMeshProUGUI Text;
    [SerializeField] private TextMeshProUGUI Amount;
    [SerializeField] private TargetItemViewUI targetItemView;

    public void Init(TargetData targetData)
    {
        // The label uses the globally available localization instance instead of an injected one.
        Text.text = SingletonComponent<LocalizationManager>.Instance.GetLocalizedString(
            Match3TranslationKeyService.GetSingularTargetKey(targetData.type));
        Amount.text = targetData.goal.ToString();

        targetItemView.SetDropType(targetData.type);
    }
}
