/*
 * The settings popup: it wires toggles for sound, music and notifications, and buttons for name,
 * support, store, legal links, language, sharing and other games. Start shows the current state of
 * each toggle, fills the version and player id labels, hides the HUD and characters, and
 * subscribes to Zendesk comment updates. OnClose reverses each of those steps, so the HUD and
 * characters come back and the subscription ends when the popup hides.
 */
using System;
using DG.Tweening;
using Firebase.Analytics;
using FluxCore;
using FluxCore.DataGenerator;
using FluxCore.Social;
using Match3;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using RSG;

public class SettingsPopup : BasePopup
{
	[Inject]
	private LogManager _logManager;

	[Inject]
	private FluxManager _fluxManager;

	[Inject]
	private DataManager _dataManager;

	[Inject]
	private com.calnero.sounds.SoundManager _soundManager;

	[Inject]
	private com.calnero.notification.NotificationManager _notificationManager;

	[Inject]
	private com.calnero.localization.LocalizationManager _localizationManager;

	[Inject]
	private SceneResourceHolder _sceneResourceHolder;

	[Inject]
	private CharacterInfoManager _characterInfoManager;

	[Inject]
	private ConnectionManager _connectionManager;
	
	[Inject]
	private ZendeskManager _zendeskManager;

	[Inject]
	private LevelManager _levelManager;

	[Inject]
	private CharacterManager _characterManager;

	[Inject] 
	private SignalBus _signalBus;



	[SerializeField]
	private Button NameButton;

	[SerializeField]
	private Button RateUsButton;

	[SerializeField]
	private Button SupportButton;

	[SerializeField]
	private Button CloseButton;
	
	[SerializeField]
	private Button TermofUseButton;
	
	[SerializeField]
	private Button PrivacyPolicyButton;

	[SerializeField]
	private Button SoundButton;

	[SerializeField]
	private Button SoundOffButton;

	[SerializeField]
	private Button MusicButton;

	[SerializeField]
	private Button MusicOffButton;

	[SerializeField]
	private Button NotificationButton;

	[SerializeField]
	private Button NotificationOffButton;

	[SerializeField]
	private Button TranslationButton;

	[SerializeField]
	private VendorConnectionButton FBButton;

	[SerializeField]
	private VendorConnectionButton GPButton;

	[SerializeField]
	private VendorConnectionButton GCButton;

	[SerializeField]
	private com.calnero.localization.ui.LocalizedLabelUI PlayerId;

	[SerializeField]
	private com.calnero.localization.ui.LocalizedLabelUI Version;
	
	[SerializeField]
	private TextMeshProUGUI NewCommentText;
	
	[SerializeField] 
	private Image NewComment;

	[SerializeField]
	private Button SharePhotoButton;

	[SerializeField]
	private Button MoreGamesButton;    

	[SerializeField]
	private GameObject ShareUIPrefab;

	/// <summary>
	/// Each On/Off pair shares one handler, and the handler flips the setting and swaps which
	/// button of the pair is visible.
	/// </summary>
	private void Start()
	{          
		_logManager.logAction(200400);
		SoundButton.onClick.AddListener(OnSoundButtonClicked);
		SoundOffButton.onClick.AddListener(OnSoundButtonClicked);
		MusicButton.onClick.AddListener(OnMusicButtonClicked);
		MusicOffButton.onClick.AddListener(OnMusicButtonClicked);
		NotificationButton.onClick.AddListener(OnNotificationButtonClicked);
		NotificationOffButton.onClick.AddListener(OnNotificationButtonClicked);
		TranslationButton.onClick.AddListener(OnTranslationButtonClicked);
		NameButton.onClick.AddListener(OnNameButtonClicked);
		RateUsButton.onClick.AddListener(OnRateUsButtonClicked);
		SupportButton.onClick.AddListener(OnSupportButtonClicked);
		TermofUseButton.onClick.AddListener(OnTermofUseButtonClicked);
		PrivacyPolicyButton.onClick.AddListener(OnPrivacyPolicyButtonCLicked);
		CloseButton.onClick.AddListener(Close);
		
		// Sets the unread badge once now, and Subscribe keeps it current while the popup is open.
		UpdateZendeskCommentCount();
		


		SharePhotoButton.onClick.AddListener(delegate
		{
			var instance = Instantiate(ShareUIPrefab, this.PopupManager.DefaultCanvas);
		});
		
		MoreGamesButton.onClick.AddListener(OnMoreGamesButtonClicked);

		string version;
		
		// Non-Android builds use the generated version from BuildMetaInfo when it exists; Android
		// and the fallback use Application.version.
		if (_fluxManager.developmentPlatform != DevelopmentPlatform.AndroidPlayer)
		{
			var metaInfo = BuildMetaInfo.LoadInfo();
			if (metaInfo != null)
				version = metaInfo.GeneratedVersion;
			else
			{
				Debug.Log("Build Meta Info not found");
				version = Application.version;
			}
		}
		else
		{
			version = Application.version;
		}
		
		// The label fills its "Version" slot with the app version and the level collection version
		// joined by a dash, e.g. 1.2.0 and 7 give "1.2.0-7".
		Version.SetReplacementList(new[] {"Version", version + "-" + _levelManager.GetLevelCollectionVersion()});
		PlayerId.SetReplacementList(new[] {"PlayerId", _fluxManager.GetFluxAppUID()});
		SoundButton.gameObject.SetActive(_soundManager.SoundEnable);
		SoundOffButton.gameObject.SetActive(!_soundManager.SoundEnable);
		MusicButton.gameObject.SetActive(_soundManager.MusicEnable);
		MusicOffButton.gameObject.SetActive(!_soundManager.MusicEnable);
		NotificationButton.gameObject.SetActive(_notificationManager.NotificationEnabled);
		NotificationOffButton.gameObject.SetActive(!_notificationManager.NotificationEnabled);
		// These settings are fixed: GP is always shown and GC is always hidden.
		GPButton.gameObject.SetActive(true);
		GCButton.gameObject.SetActive(false);
		// The "SettingsPopup" key here matches the Show call in OnClose, which undoes this hide.
		_sceneResourceHolder.Hud.Hide("SettingsPopup");
		_characterManager.HideCharacters(Data.Name);

		Subscribe();
	}

	private void UpdateZendeskCommentCount()
	{
		var count = _zendeskManager.UpdateCount;
		if (count > 0)
		{
			NewComment.gameObject.SetActive(true);
			NewCommentText.text = count.ToString();
		}
		else
		{
			NewComment.gameObject.SetActive(false);
		}
	}

	private void Close()
	{
		PopupManager.Hide<SettingsPopup>();
	}

	public override void OnClose()
	{
		// Runs the base close first, then restores the characters and HUD that Start hid.
		base.OnClose();
		_characterManager.ShowCharacters(Data.Name);
		_sceneResourceHolder.Hud.Show("SettingsPopup");
		// Without this, the handler would stay on the SignalBus after the popup closes.
		CancelSubscription();
	}

	private void OnSoundButtonClicked()
	{
		// The logged action code depends on the state before the flip: 200401 when turning sound
		// off, 200402 when turning it on.
		_logManager.logAction(_soundManager.SoundEnable ? 200401 : 200402);
		_soundManager.SoundEnable = !_soundManager.SoundEnable;
		SoundButton.gameObject.SetActive(_soundManager.SoundEnable);
		SoundOffButton.gameObject.SetActive(!_soundManager.SoundEnable);
	}

	private void OnMusicButtonClicked()
	{
		_logManager.logAction(_soundManager.MusicEnable ? 200403 : 200404);
		_soundManager.MusicEnable = !_soundManager.MusicEnable;
		MusicButton.gameObject.SetActive(_soundManager.MusicEnable);
		MusicOffButton.gameObject.SetActive(!_soundManager.MusicEnable);
	}

	private void OnNotificationButtonClicked()
	{
		_notificationManager.NotificationEnabled = !_notificationManager.NotificationEnabled;
		NotificationButton.gameObject.SetActive(_notificationManager.NotificationEnabled);
		NotificationOffButton.gameObject.SetActive(!_notificationManager.NotificationEnabled);
		// Turning notifications off stores today's short date under this key, and turning them
		// back on deletes the key.
		string text = "NotifyMe.LastEnabledDate";
		if (!_notificationManager.NotificationEnabled)
		{
			PlayerPrefs.SetString(text, DateTime.Now.ToShortDateString());
		}
		else
		{
			PlayerPrefs.DeleteKey(text);
		}
	}

	private void OnTranslationButtonClicked()
	{
		PopupManager.Show<LanguageSelectPopup>();
	}

	private void OnNameButtonClicked()
	{
		// Players with the duck unlocked get the selection popup; all others go straight to name
		// entry.
		if (_characterInfoManager.IsDuckUnlocked())
		{
			PopupManager.Show<NameEnterSelectionPopup>();
		}
		else
		{
			PopupManager.Show<NameEnterPopup>(new NameEnterPopupData(false, null, null));
		}
	}

	private void OnRateUsButtonClicked()
	{
		StoreHelper.OpenStoreLink();
	}

	private void OnTermofUseButtonClicked()
	{
		Application.OpenURL("http://www.studio.example/termsofservice/");
	}

	private void OnPrivacyPolicyButtonCLicked()
	{
		Application.OpenURL("http://www.studio.example/privacypolicy/");
	}

	private void OnSupportButtonClicked()
	{
		// Support needs both a network connection and a ready Zendesk; otherwise the connection
		// error popup is shown.
		if (_connectionManager.HasNetworkConnection() && _zendeskManager.IsReady())
		{
			PopupManager.Show<ZendeskPopup>();
		}
		else
		{
			PopupManager.Show<ConnectionErrorPopup>();
		}
	}

	private void OnMoreGamesButtonClicked()
	{
		// In the editor this always shows the connection error, even when a network is available.
		if (Application.isEditor || !_connectionManager.HasNetworkConnection())
		{
			PopupManager.Show<ConnectionErrorPopup>();
		}
		else
		{
			_logManager.logAction(200407);
			PopupManager.Show<CrossPromotionPopup>();
		}
	}

	public void Subscribe()
	{
		// Subscribe must be paired with CancelSubscription, which OnClose calls.
		_signalBus.Subscribe<ZendeskCommentUpdatedSignal>(UpdateZendeskCommentCount);
	}

	public void CancelSubscription()
	{
		_signalBus.Unsubscribe<ZendeskCommentUpdatedSignal>(UpdateZendeskCommentCount);
	}
}
