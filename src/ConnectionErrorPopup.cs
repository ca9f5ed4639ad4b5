/// <summary>
/// Clicking outside this error popup hides it.
/// </summary>
public class ConnectionErrorPopup : BasePopup
{
    public override void OnOutsideClick()
    {
        PopupManager.Hide<ConnectionErrorPopup>();
    }
}
