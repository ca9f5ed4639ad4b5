/*
 * Base for popups driven by PopupManager, which assigns the manager references at runtime. It
 * plays enter and exit animations and hands completion callbacks to the animator's state
 * behaviours. _safeDestroyed marks a regular close: OnClose sets it, and OnDestroy without it logs
 * an error, runs OnClose and asks PopupManager to restore its state.
 */
using System;
using com.calnero.managers;
using com.calnero.sounds;
using Core.Model;
using FluxCore;
using UnityEngine;

public class BasePopup : MonoBehaviour
{
	[NonSerialized] public PopupManager PopupManager = null;
	[NonSerialized] public SoundManager SoundManager = null;

	public PopupData Data = null;

	[SerializeField] protected Animator Animator = null;

	private bool _safeDestroyed = false;

	public bool IsClosing
	{
		get { return _safeDestroyed; }
	}

	/// <summary>
	/// Subclasses that override OnClose must call the base, or every destroy is reported as
	/// unexpected.
	/// </summary>
	protected virtual void OnDestroy()
	{
		if (!_safeDestroyed)
		{
			LogManager.sendLogErrorEvent(name + " destroyed with Destroy or DestroyImmediate", LogPriority.Important, name, "OnDestroy");
			OnClose();
			PopupManager.RestoreState();
		}
	}

	public virtual void PlayShowAnimation(Action callback = null)
	{
		if (SoundManager.IsReady()) SoundManager.PlaySound("1");

		if (this.Animator != null)
		{
			// The callback is stored on the PopupEnterState behaviour rather than called here.
			this.Animator.GetBehaviour<PopupEnterState>().StateExit = callback;

			this.Animator.Play("Popup_Enter");
			this.Animator.Update(0);
		}
		else
		{
			Debug.LogWarning(name + " doest have animator. Override PlayShowAnimation if you dont want default popup animation.");

			// Without an animator there is nothing to wait for, so the callback runs at once.
			if (callback != null) callback();
		}
	}

	public virtual void PlayHideAnimation(Action callback = null)
	{
		if (SoundManager.IsReady()) SoundManager.PlaySound("2");

		if (this.Animator != null)
		{
			this.Animator.GetBehaviour<PopupExitState>().StateExit = callback;

			this.Animator.Play("Popup_Exit");
			this.Animator.Update(0);
		}
		else
		{
			Debug.LogWarning(name + " doest have animator. Override PlayHideAnimation if you dont want default popup animation.");

			if (callback != null) callback();
		}
	}

	public virtual void OnEscapePressed()
	{
		PopupManager.Hide(this);
	}

	public virtual void OnClose()
	{
		_safeDestroyed = true;
	}

	public virtual void OnOutsideClick() { }
}
