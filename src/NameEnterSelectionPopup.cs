using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Lets the player choose whose name to change: their own or their pet's.
/// </summary>
public class NameEnterSelectionPopup : BasePopup
{
    [SerializeField] private Button PlayerNameButton;
    [SerializeField] private Button PetNameButton;

    private void Start()
    {
        if (PlayerNameButton != null) PlayerNameButton.onClick.AddListener(() => Select(false));
        if (PetNameButton != null) PetNameButton.onClick.AddListener(() => Select(true));
    }

    public void Select(bool isPetName)
    {
        PopupManager.Hide<NameEnterSelectionPopup>();
        PopupManager.Show<NameEnterPopup>(new NameEnterPopupData(isPetName));
    }

    public override void OnOutsideClick()
    {
        PopupManager.Hide<NameEnterSelectionPopup>();
    }
}
