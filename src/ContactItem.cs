/*
 * Builds one entry in the contacts list: Init stores the character and its owning ContactsTab,
 * sets the name key, both the unlocked and locked sprites, and the badge. The unlock state is read
 * once during Init, and the click handler uses it to ignore taps on locked contacts. A tap on an
 * unlocked contact clears its badge in BadgeManager and then passes the character to ContactsTab.
 */
using com.calnero.localization.ui;

using DG.Tweening;
using RSG;
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json;
using Zenject;

public class ContactItem : MonoBehaviour
{
    [Inject] BadgeManager _badgeManager;
    [Inject] CharacterInfoManager _characterInfoManager;
	[SerializeField] protected Image ContactImage;
	[SerializeField] protected Image ContactLockedImage;
	[SerializeField] protected GameObject NameContainer;
	[SerializeField] protected LocalizedLabelUI NameLabel;
	[SerializeField] protected Button Button;
    [SerializeField] protected GameObject Badge;

	private CharacterInfo _characterInfo;
	private ContactsTab _contactsTab;
    private bool _isUnlocked;

    private string _badgeName;
    public void Init(CharacterInfo characterInfo, ContactsTab contactsTab)
    {
        _characterInfo = characterInfo;
        _contactsTab = contactsTab;
        // Badge key is the fixed prefix plus the character Id, e.g. Id 5 gives
        // "taskpopup.contacts.character5"; OnClick clears the same key.
        _badgeName = "taskpopup.contacts.character" + characterInfo.Id;

        NameLabel.SetLocalizationTextKey(characterInfo.Name);
        ContactImage.sprite = _characterInfoManager.GetSprite(_characterInfo, false);
        ContactLockedImage.sprite = _characterInfoManager.GetSprite(_characterInfo, true);
        Badge.gameObject.SetActive(_badgeManager.HasBadge(_badgeName));
        // Each call to Init adds another listener to the same button.
        Button.onClick.AddListener(OnClick);
        CheckLocked();
    }

    private void OnClick()
	{
        // _isUnlocked is only set in CheckLocked during Init, so a character unlocked later stays
        // unclickable until Init runs again.
        if (_isUnlocked)
        {
            Badge.gameObject.SetActive(false);
            _badgeManager.ClearBadge(_badgeName);
            _contactsTab.OnCharacterClick(_characterInfo);
        }
	}

    private void CheckLocked()
    {
        _isUnlocked = _characterInfoManager.IsUnlocked(_characterInfo.Id);
        SetLocked(_isUnlocked);
    }

	/// <summary>
	/// The argument means unlocked, despite the method name: true shows the name and normal image,
	/// false shows only the locked image.
	/// </summary>
	private void SetLocked(bool isUnlocked)
	{
		NameContainer.SetActive(isUnlocked);
		ContactImage.gameObject.SetActive(isUnlocked);
		ContactLockedImage.gameObject.SetActive(!isUnlocked);
	}
}
