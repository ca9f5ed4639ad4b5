/*
 * Popup for a running timed task that counts down to the task's finish time and closes itself when
 * the time runs out. Init must be called before Start, which reads the task to fill in the
 * description and the remaining seconds. Finish-now completes the task through the quest manager
 * when the coin total reaches the price, and otherwise opens the bank. Closing restores the HUD
 * and can reopen the tasks popup.
 */
using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using FluxCore.Adaptors;
using TMPro;

public class TimedTaskPopup : BasePopup {
	
	#region Inject Properties

	[Inject]
	private com.calnero.managers.inventoryManager.InventoryManager inventoryManager;
	
	[Inject]
	private ExtendedQuestManager extendedQuestManager;
	
	[Inject]
	private SceneResourceHolder _sceneResourceHolder;
	
	[Inject]
	private com.calnero.localization.LocalizationManager _localizationManager;


    #endregion

    #region Variables

    [SerializeField]
	private Button CloseButton;
	[SerializeField]
	private Button FinishNowButton;
	[SerializeField]
    private TextMeshProUGUI PriceText;
	
    [SerializeField]
    private com.calnero.localization.ui.TimeSpanUI TimeLeft;

    [SerializeField]
    private TextMeshProUGUI TaskDescriptionText;

    [SerializeField]
    private DOTweenAnimation CharacterImageAnimation;

    private com.calnero.core.objective.ActiveTask _activeTask;
    private int _price;
    private bool _openTaskPopupOnClose;

    private double _duration;
	#endregion

	#region Custom Methods
	public void Init(com.calnero.core.objective.ActiveTask activeTask, bool openTaskPopupOnClose = false)
	{
		_activeTask = activeTask;
        _openTaskPopupOnClose = openTaskPopupOnClose;
		_price = 2000;
	}
	#endregion
	
	#region Unity Methods

	private void Start()
	{
		_sceneResourceHolder.Hud.Hide(GetType().Name);

		TaskDescriptionText.text = _localizationManager.GetLocalizedString(_activeTask.TaskInfo.Description);

		// display remaining time
		_duration = (extendedQuestManager.GetCountdownFinishTimeOfTask(_activeTask) - Timestamp.GetServerDateTime()).TotalSeconds;
		// If the finish time has already passed, the coroutine skips its loop and closes the popup
		// at once.
		StartCoroutine(OnTimeTick());

		FinishNowButton.onClick.AddListener(OnFinishNowPressed);
		CloseButton.onClick.AddListener(OnClosePressed);
	}

	private void OnFinishNowPressed()
	{
		int coin = inventoryManager.GetValue(ExchangeType.Coin, ScoreType.Total);
		
		if (coin >= _price)
		{
           extendedQuestManager.CompleteTask(_activeTask);
			Close();
		}
        else
        {
            PopupManager.Show<BankPopup>();
        }
	}
	
	private void OnClosePressed()
	{
		Close();
        if (_openTaskPopupOnClose)
        {
            // Reopens the tasks popup on the tab whose GameObject is named TasksTab.
            PopupManager.Show<TasksPopup>(new TasksPopupData("TasksTab"));
        }
	}
	
	private void OnTimeFinish()
	{
		Close();
	}

	private IEnumerator OnTimeTick()
	{
		// Counts in real-time seconds, so the time scale does not slow it. For example, 90.4
		// seconds gives 91 ticks, from 90.4 down to 0.4; the value then drops to -0.6 and the
		// popup closes.
		while (_duration > 0)
		{
            TimeLeft.SetTimeSpan(TimeSpan.FromSeconds(_duration));
			yield return new WaitForSecondsRealtime(1);
			_duration--;
		}
		
		OnTimeFinish();
	}
	#endregion

	private void Close()
	{
		PopupManager.Hide<TimedTaskPopup>();
		CharacterImageAnimation.DOPlayBackwards();
		_sceneResourceHolder.Hud.Show(GetType().Name);
	}
}
