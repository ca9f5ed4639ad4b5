/*
 * Popup that offers to turn notifications on. The enable button sets the notification manager's
 * flag, deletes the stored "last enabled" key and closes. The close button and outside clicks only
 * close.
 */
using com.calnero.managers.exchangeManager;
using com.calnero.notification;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using Button = UnityEngine.UI.Button;

public class NotifyMePopup : BasePopup
{
	[Inject] private NotificationManager _notificationManager;

	[SerializeField] private Button EnableButton;
	[SerializeField] private Button CloseButton;
	
	private const string NotifyMePlayerPrefs = "NotifyMe.LastEnabledDate";
	
	private void Start()
	{
		EnableButton.onClick.AddListener(() =>
		{
			_notificationManager.NotificationEnabled = true;
			PlayerPrefs.DeleteKey(NotifyMePlayerPrefs);
			Close();
		});

		CloseButton.onClick.AddListener(() =>
		{
			Close();
		});
	}

	/// <summary>
	/// Every exit path ends here, so the popup is always hidden through PopupManager.
	/// </summary>
	private void Close()
	{
		PopupManager.Hide<NotifyMePopup>();	
	}

	public override void OnOutsideClick()
	{
		Close();
	}
}
