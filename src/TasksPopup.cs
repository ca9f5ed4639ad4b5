/*
 * Tabbed popup that, on open, hides most HUD elements and the characters, then shows the tab named
 * by its TasksPopupData and wires every tab toggle to ShowTab. Closing reverses the HUD and
 * character changes, each keyed by this type's name, and runs the data's callback. SetInteraction
 * drives the close button and the tab toggles together, and IsReady, outside clicks and Escape all
 * read the close button's enabled flag.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class TasksPopup : BasePopup
{
	#region Inject Properties

	[Inject]
	private CharacterManager _characterManager;
	[Inject]
	private SceneResourceHolder _sceneResourceHolder;
	
	[Inject]
	private LogManager _logManager;

	#endregion
	
	#region Variables
    
	[SerializeField]
	public Button CloseButton;
	
	[SerializeField]
	private ToggleGroup TabButtonGroup;
	
	[SerializeField]
	private List<BaseTab> Tabs;

	/// <summary>
	/// Set only when the base show animation calls back; nothing here resets it.
	/// </summary>
	public bool EnterAnimationFinished = false;
	
	private BaseTab _currentTab;
	private TasksPopupData _popupData;
	/// <summary>
	/// False while Start builds the tabs, so the initial tab selection shows its tab without
	/// calling OnOpenedByTabClick.
	/// </summary>
	private bool _started = false;
	
	#endregion

	#region Unity Methods

	protected void Start()
	{
		_logManager.logAction(200210);
		_popupData = Data as TasksPopupData;
		
		CloseButton.onClick.AddListener(Close);
		if (_sceneResourceHolder.Hud != null)
		{
			_sceneResourceHolder.Hud.HideAllExceptTop(GetType().Name);
			_sceneResourceHolder.Hud.SetChildIndexTopOfPopups(GetType().Name);
			_sceneResourceHolder.Hud.HideSettingsButton(GetType().Name);
			_sceneResourceHolder.Hud.DisableInteractions(GetType().Name);
		}

		_characterManager.HideCharacters(GetType().Name);

		TabButtonGroup.SetAllTogglesOff();
		
		foreach (BaseTab tab in Tabs)
		{
			tab.gameObject.SetActive(false);
			// The listener is added before isOn is set below, because setting isOn fires
			// onValueChanged; that call is what activates the start tab.
			tab.Toggle.onValueChanged.AddListener(delegate(bool toggleValue)
			{
				ShowTab(tab, toggleValue);
			});

			// Compares the tab's GameObject name with StartFrom; if no name matches, every tab
			// stays hidden.
			if (tab.name == _popupData.StartFrom)
			{
				tab.Toggle.isOn = true;
				
				if (tab is AssetTab)
				{
					(tab as AssetTab).ChangeActiveTab(true);
				}
			}
		}
		
		_started = true;
	}

	public override void OnClose()
	{
		base.OnClose();
		_logManager.logAction(200220);
		if (_sceneResourceHolder.Hud != null)
		{
			_sceneResourceHolder.Hud.ShowAllExceptTop(GetType().Name);
			_sceneResourceHolder.Hud.ShowSettingsButton(GetType().Name);
			_sceneResourceHolder.Hud.EnableInteractions(GetType().Name);
		}

		_characterManager.ShowCharacters(GetType().Name);
		
		if (Data.Callback != null)
		{
			Data.Callback();
		}
	}

	private void OnDestroy()
	{
		base.OnDestroy();
		if (_sceneResourceHolder.Hud != null)
		{
			_sceneResourceHolder.Hud.SetChildIndexBelowOfPopups(GetType().Name);
		}
	}
	
    #endregion
    
    #region Custom Methods
    
    public void SetInteraction(bool value)
	{
		CloseButton.enabled = value;

		Tabs.ForEach(t =>
		{
			t.Toggle.enabled = value;
			t.SetInteraction(value);
		});
	}
    
    public void ShowTab(BaseTab Tab, bool active)
	{
		Tab.gameObject.SetActive(active);
		if (active)
		{
			_currentTab = Tab;
			if (_started)
			{
				Tab.OnOpenedByTabClick();
			}
		}
	}
    
    /// <summary>
    /// Returns whatever SetInteraction last set on the close button.
    /// </summary>
    public bool IsReady()
	{
		return CloseButton.enabled;
	}
    
    public bool DoRandomTask()
    {
	    // Only a TasksTab can run this; any other current tab, or none, logs an error and returns
	    // false.
	    if (_currentTab is TasksTab)
	    {
		    return (_currentTab as TasksTab).DoRandomTask();
	    }

	    Debug.LogError("TasksTab required for DoRandomTask action");
	    return false;
    }
    
    #endregion

    public void Close()
    {
    	PopupManager.Hide<TasksPopup>();
    }

    public override void PlayShowAnimation(Action callback = null)
    {
    	base.PlayShowAnimation(() =>
    	{
		    EnterAnimationFinished = true;
    	});
    }

    public override void OnOutsideClick()
    {
		if (CloseButton.enabled)
		{
			Close();
		}
    }

    public override void OnEscapePressed()
    {
	    if (CloseButton.enabled)
	    {
		    Close();
	    }
    }
}
