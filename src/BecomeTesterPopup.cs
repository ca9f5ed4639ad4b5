/*
 * Opens the device mail client with a prefilled tester request. The body lists the player id,
 * Facebook id, device model and OS. The popup hides itself after opening the mail client, and also
 * from its close button.
 */
using FluxCore;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using System.Text;

public class BecomeTesterPopup : BasePopup
{
    [Inject] private FluxManager _fluxManager;
    [Inject] private SocialApiManager _socialApiManager;

    [SerializeField] private Button CloseButton = null;

	private void Start()
	{
		CloseButton.onClick.AddListener(OnCloseButtonClicked);
    }

    public void OnCloseButtonClicked()
    {
        PopupManager.Hide<BecomeTesterPopup>();
    }

    public void ApplyTester()
    {
        // Uses an empty string when there is no Facebook user id.
        string facebookId = !string.IsNullOrEmpty(_socialApiManager.getSocialApi(VendorType.Facebook).VendorUserId) ? _socialApiManager.getSocialApi(VendorType.Facebook).VendorUserId : string.Empty;

        string recipient = "testers@studio.example";
        string subject = "I want to be tester!";

        StringBuilder bodyBuilder = new StringBuilder();
        bodyBuilder.Append("I want to be a tester.").AppendLine().AppendLine().AppendLine("---");
        bodyBuilder.Append("PlayerId: ").AppendLine(_fluxManager.GetFluxAppUID());
        bodyBuilder.Append("FacebookId: ").AppendLine(facebookId);
        bodyBuilder.Append("Device: ").AppendLine(SystemInfo.deviceModel.ToString());
		bodyBuilder.Append("Os: ").AppendLine(SystemInfo.operatingSystem);

        string body = bodyBuilder.ToString();

        // Subject and body are escaped separately so their characters can't break the query
        // string.
        string mailtoUri = string.Format("mailto:{0}?subject={1}&body={2}", recipient, EscapeString(subject), EscapeString(body));

        Application.OpenURL(mailtoUri);

        PopupManager.Hide<BecomeTesterPopup>();
    }

    private string EscapeString(string text)
    {
        // EscapeURL encodes spaces as '+', which a mailto URI reads literally, so they are
        // rewritten as %20.
        return WWW.EscapeURL(text).Replace("+", "%20");
    }
}
