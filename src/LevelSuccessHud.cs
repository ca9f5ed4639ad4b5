/*
 * Keeps the life display on the level success screen current. Start subscribes to inventory and
 * life events and draws once; OnDestroy removes those handlers. Each life refresh picks between
 * the unlimited-life icon and the life count, then sets the timer label to a countdown or "full".
 */
using com.calnero.localization.ui;
using com.calnero.managers.exchangeManager;
using com.calnero.managers.inventoryManager;
using Match3;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class LevelSuccessHud : MonoBehaviour
{
    [Inject]
    private InventoryManager _inventoryManager;

    [Inject]
    private LifeManager _lifeManager;
    
    [Inject]
    private UnlimitedTypeManager _unlimitedTypeManager;

    [SerializeField]
    private Image InfiniteImage = null;

    [SerializeField]
    private TextMeshProUGUI Life = null;

    /// <summary>
    /// The localized label is taken from this timer's object in Start.
    /// </summary>
    [SerializeField]
    private TimeDifferenceUI Time = null;
    private LocalizedLabelUI timeLabel = null;

    void Start()
    {
        _inventoryManager.OnInventoryProcess += UpdateInventoryProcess;
        
        _lifeManager.OnLifeUpdate += RefreshLifeView;

        // Must be set before RefreshLifeView, because DisplayLifeGain writes to this label.
        timeLabel = Time.gameObject.GetComponent<LocalizedLabelUI>();
        // Both views are drawn once here, since the handlers only run on later events.
        UpdateInventoryProcess();
        RefreshLifeView();
    }

    void OnDestroy()
    {
        // The null checks guard against destruction before injection has filled these fields.
        if (_inventoryManager != null)
        {
            _inventoryManager.OnInventoryProcess -= UpdateInventoryProcess;
        }
        
        if (_lifeManager != null)
        {
            _lifeManager.OnLifeUpdate -= RefreshLifeView;
        }
    }

   /// <summary>
   /// The default null lets Start call this without an exchange.
   /// </summary>
   private void UpdateInventoryProcess(ExchangeData exchange = null)
   {
   }

	private void RefreshLifeView()
	{
        // The unlimited icon and the life count are shown exclusively of each other.
        InfiniteImage.gameObject.SetActive(_unlimitedTypeManager.IsActive(UnlimitedType.Life));
        Life.gameObject.SetActive(!_unlimitedTypeManager.IsActive(UnlimitedType.Life));
        Life.text = _lifeManager.GetLife().ToString();
        DisplayLifeGain();
	}

    /// <summary>
    /// Unlimited life counts down its remaining time; a max gain of 0 shows "full" and leaves the
    /// countdown untouched; otherwise it counts down to the next life.
    /// </summary>
    private void DisplayLifeGain()
    {
        if (_unlimitedTypeManager.IsActive(UnlimitedType.Life))
        {
            timeLabel.SetLocalizationTextKey("cooldown");
            int time = _unlimitedTypeManager.GetRemainingTime(UnlimitedType.Life);
            Time.SetCountdown(time);
        }
        else if (_lifeManager.GetMaxGainAmount() == 0)
        {
            timeLabel.SetLocalizationTextKey("full");
        }
        else
        {
            timeLabel.SetLocalizationTextKey("cooldown");
            int time = _lifeManager.GetNextUpdateRemainingTime();
            Time.SetCountdown(time);
        }
    }
}
