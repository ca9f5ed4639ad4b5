using TMPro;
using UnityEngine;

/// <summary>
/// The speaker's name under their picture in a dialog.
/// </summary>
public class NameBanner : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI Label;

    public void SetText(string speakerName)
    {
        if (Label != null)
        {
            Label.text = speakerName;
        }
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
