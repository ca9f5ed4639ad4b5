/*
 * A popup inviting the player to connect Facebook, showing a character image from the speaker
 * sprites. It closes on its close button or by itself when a login succeeds, and it stops
 * listening for logins when it closes.
 */
using FluxCore.Social;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class FacebookNotConnectedPopup : BasePopup
{
    [Inject] private SocialApiManager _socialApiManager;
    [Inject] private CharacterInfoManager _characterInfoManager;

    [SerializeField] private Button CloseButton;
    [SerializeField] private Image MegImage;

    private SocialApi _socialApi;

    private void Start()
    {
        CloseButton.onClick.AddListener(() =>
        {
            PopupManager.Hide<FacebookNotConnectedPopup>();
        });

        _socialApi = _socialApiManager.getSocialApi(VendorType.Facebook);

        // Sprite and material are taken under the same name so the image uses its matching
        // material.
        MegImage.sprite = _characterInfoManager.GetSpeakerSprite("Meg_Cheer_image");
        MegImage.material = _characterInfoManager.GetSpeakerSpriteMaterial("Meg_Cheer_image");

        if (_socialApi != null)
        {
            // A successful login hides the popup without further input.
            _socialApi.OnLoginSuccess += OnLoginSuccess;
        }
    }

    private void OnLoginSuccess()
    {
        PopupManager.Hide<FacebookNotConnectedPopup>();
    }

    public override void OnClose()
    {
        base.OnClose();

        if (_socialApi != null)
        {
            // Removing the handler on close keeps a later login from trying to hide this popup
            // again.
            _socialApi.OnLoginSuccess -= OnLoginSuccess;
        }
    }
}
