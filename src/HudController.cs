/*
 * Registers this HUD in SceneResourceHolder and drives each HUD area through a keyed lock counter:
 * five screen areas, sibling order, interactions and coin-only mode. Callers pair each add with
 * its remove using the same string key, as the cutscene and skin-selection signal handlers do with
 * their own keys. The counters are created in Start, so no Hide/Show-style call may come before
 * it.
 */
using System;
using DG.Tweening;
using UnityEngine;
using Zenject;

public class HudController : MonoBehaviour
{
	[Inject] private SignalBus _signalBus;
	[Inject] private SceneResourceHolder _sceneResourceHolder;
	[SerializeField] public Hud Hud;
	[SerializeField] private RectTransform LifeArea;
	[SerializeField] private RectTransform StarArea;
	/// <summary>
	/// Each counter is given a callback taking a bool, which here is forwarded to the matching Hud
	/// setter or sibling and activation change.
	/// </summary>
	private ActionKeyCounter _topLeft;
	private ActionKeyCounter _topRight;
	private ActionKeyCounter _bottom;
	private ActionKeyCounter _left;
	private ActionKeyCounter _right;
	private ActionKeyCounter _bringFront;
	private ActionKeyCounter _coinOnly;
	private ActionKeyCounter _noInteraction;

	private void Start()
	{
		_sceneResourceHolder.Hud = this;
		_topLeft = new ActionKeyCounter(v => Hud.SetActiveTopLeftArea(v));
		_topRight = new ActionKeyCounter(v => Hud.SetActiveTopRightArea(v));
		_bottom = new ActionKeyCounter(v => Hud.SetActiveBottomArea(v));
		_left = new ActionKeyCounter(v => Hud.SetActiveLeftArea(v));
		_right = new ActionKeyCounter(v => Hud.SetActiveRightArea(v));
		_bringFront = new ActionKeyCounter(v =>
		{
			// true moves the HUD to first sibling, drawn behind later siblings; false moves it to
			// last, drawn over them.
			if (v) transform.SetAsFirstSibling();
			else transform.SetAsLastSibling();
		});

		_noInteraction = new ActionKeyCounter(v => Hud.SetInteractions(v));
		_coinOnly = new ActionKeyCounter(v =>
		{
			LifeArea.gameObject.SetActive(v);
			StarArea.gameObject.SetActive(v);
		});

		_signalBus.Subscribe<CutsceneSignal>(OnCutscene);
		_signalBus.Subscribe<SkinSelectionSignal>(OnSkinSelection);
	}

	private void OnCutscene(CutsceneSignal cutsceneSignal)
	{
		if (cutsceneSignal.IsStarted)
		{
			Hide("Cutscene");
		}
		else
		{
			Show("Cutscene");
		}
	}

	private void OnSkinSelection(SkinSelectionSignal skinSelectionSignal)
	{
		if (skinSelectionSignal.IsInSelectionMode)
		{
			// HideAllExceptTop leaves both top areas untouched, so the top-right area is hidden
			// separately and only the top-left stays visible.
			HideAllExceptTop(nameof(OnSkinSelection));
			HideSettingsButton(nameof(OnSkinSelection));
			DisableInteractions(nameof(OnSkinSelection));
		}
		else
		{
			ShowAllExceptTop(nameof(OnSkinSelection));
			ShowSettingsButton(nameof(OnSkinSelection));
			EnableInteractions(nameof(OnSkinSelection));
		}
	}

	/// <summary>
	/// Hide covers the five screen areas only; sibling order, interactions and coin-only mode keep
	/// their own locks.
	/// </summary>
	public void Hide(string key)
	{
		_topLeft.AddLock(key);
		_topRight.AddLock(key);
		_bottom.AddLock(key);
		_left.AddLock(key);
		_right.AddLock(key);
	}

	public void Show(string key)
	{
		_topLeft.RemoveLock(key);
		_topRight.RemoveLock(key);
		_bottom.RemoveLock(key);
		_left.RemoveLock(key);
		_right.RemoveLock(key);
	}

	public void HideAllExceptTop(string key)
	{
		_bottom.AddLock(key);
		_left.AddLock(key);
		_right.AddLock(key);
	}

	public void ShowAllExceptTop(string key)
	{
		_bottom.RemoveLock(key);
		_left.RemoveLock(key);
		_right.RemoveLock(key);
	}

	public void SetChildIndexTopOfPopups(string key)
	{
		_bringFront.AddLock(key);
	}

	public void SetChildIndexBelowOfPopups(string key)
	{
		_bringFront.RemoveLock(key);
	}

	public void HideSettingsButton(string key)
	{
		_topRight.AddLock(key);
	}

	public void ShowSettingsButton(string key)
	{
		_topRight.RemoveLock(key);
	}

	public void DisableInteractions(string key)
	{
		_noInteraction.AddLock(key);
	}

	public void EnableInteractions(string key)
	{
		_noInteraction.RemoveLock(key);
	}

	public void SetCoinOnlyMode(string key)
	{
		_coinOnly.AddLock(key);
	}

	public void ResetCoinOnlyMode(string key)
	{
		_coinOnly.RemoveLock(key);
	}

	[ContextMenu("PlayCoinAnimation")]
	public void PlayCoinAnimation()
	{
		Hud.PlayCoinAnimation();
	}

	private void OnDestroy()
	{
		_signalBus.TryUnsubscribe<CutsceneSignal>(OnCutscene);
		_signalBus.TryUnsubscribe<SkinSelectionSignal>(OnSkinSelection);
		// Cleared only if the holder still points here, so that a HUD registered later is not
		// unregistered.
		if (_sceneResourceHolder != null && _sceneResourceHolder.Hud == this)
		{
			_sceneResourceHolder.Hud = null;
		}
	}
}
