/*
 * Shows one level goal: the target's drop-type icon plus a localized plural label whose Amount
 * placeholder gets the goal count.
 */
using com.calnero.localization;
using Match3;
using TMPro;
using UnityEngine;

public class LevelGoalItem : MonoBehaviour
{
    public TargetItemViewUI targetItemView;
    public TextMeshProUGUI text;

    public void Init(TargetData targetData)
    {
        targetItemView.SetDropType(targetData.type);
        text.text = LocalizationManager.Instance.GetLocalizedString(Match3TranslationKeyService.GetPluralTargetKey(targetData.type),"Amount", targetData.goal.ToString());
    }
}
