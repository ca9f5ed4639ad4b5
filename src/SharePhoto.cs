/*
 * Runs a popup that captures the screen and shares it. Start wires the four buttons, hides the HUD
 * and the settings popup, and raises the static IsOpen flag. Taking a screenshot first hides the
 * frame and controls, then captures the next rendered frame and shows it with the share and cancel
 * actions and the logo. Cancel restores the layout from before the capture. Share hands the
 * capture to NativeShare with close as its callback. Closing, by button, Escape or after sharing,
 * clears IsOpen, shows the HUD again and destroys the object, and OnDestroy frees the captured
 * sprite and texture.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using com.calnero.localization;
using UnityEngine.EventSystems;
using Zenject;

public class SharePhoto : MonoBehaviour
{
    [Inject] private SceneResourceHolder _sceneResourceHolder;
    [Inject] private PopupManager _popupManager;
    [Inject] private LocalizationManager _localizationManager;

	[SerializeField] private GameObject Frame;
	[SerializeField] private Button TakaScreenshotButton;
	[SerializeField] private Button ShareButton;
	[SerializeField] private Button CloseButton;
	[SerializeField] private Button CancelButton;
	[SerializeField] private GameObject FinalAction;
	[SerializeField] private Image Logo;
	[SerializeField] private Image CancelBackground;
	[SerializeField] private Image Screenshot;
	private NativeShare nativeShare;
	private Sprite capturedSprite;

	private const string ShareText = "ui.popup.sharephoto.description";
	private const string Subject = "ui.popup.sharephoto.subject";

	/// <summary>
	/// Static flag, so it is one value for all instances: set in Start, cleared only in
	/// OnCloseClicked.
	/// </summary>
	public static bool IsOpen;

	private void Start()
	{
		TakaScreenshotButton.onClick.AddListener(OnTakaScreenshotClicked);
		CloseButton.onClick.AddListener(OnCloseClicked);
		CancelButton.onClick.AddListener(OnCancelClicked);
		ShareButton.onClick.AddListener(OnShareClicked);
		nativeShare = GetComponent<NativeShare>();
        // The HUD is hidden and shown under the same key, nameof(SharePhoto), so the Show in
        // OnCloseClicked must use that exact key.
        _sceneResourceHolder.Hud.Hide(nameof(SharePhoto));
        _popupManager.Hide<SettingsPopup>();
        IsOpen = true;
	}

	private void LateUpdate()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			OnCloseClicked();
		}
	}

	private void OnCloseClicked()
	{
		IsOpen = false;
		_sceneResourceHolder.Hud.Show(nameof(SharePhoto));
		Destroy(gameObject);
	}

	private void OnDestroy()
	{
		ReleaseCapture();
	}

	/// <summary>
	/// Sprite.Create does not own its texture, so both are destroyed here. Nulling the field makes
	/// repeat calls do nothing.
	/// </summary>
	private void ReleaseCapture()
	{
		if (capturedSprite == null) return;
		Texture2D texture = capturedSprite.texture;
		Destroy(capturedSprite);
		if (texture != null) Destroy(texture);
		capturedSprite = null;
	}

	private void OnTakaScreenshotClicked()
	{
		Frame.SetActive(false);
		CloseButton.gameObject.SetActive(false);
		TakaScreenshotButton.gameObject.SetActive(false);
		CancelBackground.gameObject.SetActive(false);
		StartCoroutine(TakeScreenshot());
	}

	private IEnumerator TakeScreenshot()
	{
		// The capture must run after rendering finishes; by then the UI hidden on click is absent
		// from the frame, so it stays out of the image.
		yield return new WaitForEndOfFrame();

		// Cancel keeps the old capture, so a second screenshot frees it here before replacing it.
		ReleaseCapture();
		Texture2D ScreenShotTexture2D =
			UnityEngine.ScreenCapture.CaptureScreenshotAsTexture();
        // The sprite covers the whole texture with a centred pivot, for example a 1080x1920 rect
        // pivoting at its middle.
        capturedSprite = Sprite.Create(ScreenShotTexture2D,
            new Rect(0, 0, ScreenShotTexture2D.width, ScreenShotTexture2D.height),
			new Vector2(0.5f, 0.5f));
		Screenshot.sprite = capturedSprite;

		Screenshot.gameObject.SetActive(true);
		FinalAction.SetActive(true);
		Logo.gameObject.SetActive(true);
	}

	private void OnShareClicked()
	{
		FinalAction.SetActive(false);
		string shareText = _localizationManager.GetLocalizedString(ShareText);
		string subject = _localizationManager.GetLocalizedString(Subject);
		// OnCloseClicked is passed as the completion callback, so the popup closes through the
		// usual path after sharing.
		nativeShare.ShareScreenshotWithText(shareText, subject, OnCloseClicked);
	}

	private void OnCancelClicked()
	{
		Frame.SetActive(true);
		CloseButton.gameObject.SetActive(true);
		TakaScreenshotButton.gameObject.SetActive(true);
		CancelBackground.gameObject.SetActive(true);
		FinalAction.SetActive(false);
		Logo.gameObject.SetActive(false);
		Screenshot.gameObject.SetActive(false);
	}
}
