using UnityEngine;
using UnityEngine.UI;
using Zenject;

/// <summary>
/// The support conversation; opening it counts support's replies as read.
/// </summary>
public class ZendeskPopup : BasePopup
{
    [Inject] private ZendeskManager _zendeskManager;

    [SerializeField] private Button CloseButton;

    private void Start()
    {
        _zendeskManager.SetUpdateCount(0);
        if (CloseButton != null)
        {
            CloseButton.onClick.AddListener(() => PopupManager.Hide<ZendeskPopup>());
        }
    }
}
