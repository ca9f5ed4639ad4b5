using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Tells the player that every level is played and new ones are coming; any tap closes it.
/// </summary>
public class NoLevelPopup : BasePopup
{
    [SerializeField] private Button CloseButton;

    private void Start()
    {
        if (CloseButton != null)
        {
            CloseButton.onClick.AddListener(() => PopupManager.Hide<NoLevelPopup>());
        }
    }

    public override void OnOutsideClick()
    {
        PopupManager.Hide<NoLevelPopup>();
    }
}
