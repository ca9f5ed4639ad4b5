/*
 * Logs an update action and opens the store page when the popup's update button is pressed.
 */
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class VersionUpdatePopup : MonoBehaviour
{
    [Inject]
    private LogManager _logManager;
    
    [SerializeField]
    protected Button UpdateButton;

    protected void Start () 
    {
        // The listener is added in Start, once per popup instance.
        UpdateButton.onClick.AddListener(OnUpdateClicked);
    }
        
    private void OnUpdateClicked()
    {
        _logManager.logAction(FluxLogReason.Update,0);
        
        StoreHelper.OpenStoreLink();
    }
}
