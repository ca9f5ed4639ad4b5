using TMPro;
using UnityEngine;

/// <summary>
/// The little "+N oranges" that rises from a merge on the board during the orange event.
/// </summary>
public class OrangeEventTweenComponent : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI AmountText;

    public void SetView(int amount)
    {
        if (AmountText != null)
        {
            AmountText.text = "+" + amount;
        }
    }
}
