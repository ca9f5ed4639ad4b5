/*
 * Controls a HUD button that invites the player to connect Facebook and shows it only when the
 * player's level is within a configured range and the social connection is available but not
 * active. The check runs once the main scene is the only scene loaded and again on every login
 * success. The first time the button becomes visible on a device, the invite popup is queued
 * automatically.
 */
using FluxCore.Social;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Zenject;

public class FacebookNotConnectedHudButton : MonoBehaviour
{
    [Inject] private SocialApiManager _socialApiManager;
    [Inject] private FluxCore.FluxManager _fluxManager;
    [Inject] private PopupManager _popupManager;
    [Inject] private MockScoreManager _mockScoreManger;
    [Inject] private GameConfigurationManager _configManager;

    [SerializeField] private Button Button;

    private SocialApi _socialApi;

    private void OnValidate()
    {
        // Runs in the editor, filling the button reference from the same object.
        Button = GetComponent<Button>();
    }

    private IEnumerator Start()
    {
        _socialApi = _socialApiManager.getSocialApi(VendorType.Facebook);
        Button.onClick.AddListener(OnClick);

        if (_socialApi != null)
        {
            // Subscribing here lets a successful login hide the button; the handler is removed in
            // OnDestroy.
            _socialApi.OnLoginSuccess += UpdateState;
        }

        // Waits until exactly one scene is loaded and it is MainScene before the first check.
        yield return new WaitUntil(() => SceneManager.sceneCount == 1 && SceneManager.GetActiveScene().name == "MainScene");

        UpdateState();
    }

    private void UpdateState()
    {
        gameObject.SetActive(false);
        // The range is inclusive and defaults to 10 to 20. Example: level 9 or level 21 leaves the
        // button hidden; level 15 goes on to the connection checks.
        if (_mockScoreManger.GetLevel() < _configManager.GetIntConfiguration("FacebookNotConnected.MinimumLevel", 10)
            || _mockScoreManger.GetLevel() > _configManager.GetIntConfiguration("FacebookNotConnected.MaximumLevel", 20))
        {
            return;
        }

        // The enabled flag is read from settings under the vendor name plus "Enabled" and defaults
        // to true; the API must also be ready.
        if (_socialApi == null || _socialApi.VendorType <= VendorType.UnknownVendor
            || !bool.Parse(_fluxManager.getSettings(_socialApi.VendorType + "Enabled", bool.TrueString)) || !_socialApi.IsReady)
        {
            gameObject.SetActive(false);
            return;
        }

        // An already connected account, or one that needs reconnecting, gets no invite button.
        if (_socialApi.IsActive)
        {
            gameObject.SetActive(false);
            return;
        }

        if (_socialApi.isReconnectNeeded)
        {
            gameObject.SetActive(false);
            return;
        }

        gameObject.SetActive(true);

        // The PlayerPrefs flag makes the automatic popup appear only once per device, queued with
        // 400; later visits rely on the button.
        if (PlayerPrefs.GetInt("FacebookNotConnectedPopup.First", 0) == 0)
        {
            _popupManager.Queue<FacebookNotConnectedPopup>(400);
            PlayerPrefs.SetInt("FacebookNotConnectedPopup.First", 1);
            PlayerPrefs.Save();
        }
    }

    private void OnClick()
    {
        _popupManager.Show<FacebookNotConnectedPopup>();
    }

    private void OnDestroy()
    {
        if (_socialApi != null)
        {
            _socialApi.OnLoginSuccess -= UpdateState;
        }
    }
}
