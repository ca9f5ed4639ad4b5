/*
 * Plays an animator state while holding one pending completion callback. Starting a new animation
 * or receiving the completion event runs any pending callback once and then clears it.
 */
using UnityEngine;
using System;

public class AnimationControl : MonoBehaviour {

	public Animator animator;
	private string _activeAnimation;
	private Action _callback;

	/// <summary>
	/// Play specific animation and take a callback
	/// </summary>
	/// <param name="animationName">Animation name.</param>
	/// <param name="callback">Callback.</param>
	public void Play(string animationName, Action callback)
	{
		SafeCallback();
		_activeAnimation = animationName;
		_callback = callback;
		animator.Play(_activeAnimation);
	}

	public void OnAnimationCompleteWithName(string animationName)
	{
		SafeCallback();	
	} 

	private void SafeCallback()
	{
		_activeAnimation = null;
		if (_callback == null) return;
		// The field is cleared before the call, so a callback that calls Play again cannot cause
		// itself to run twice.
		var tempCallback = _callback;
		_callback = null;
		tempCallback();
	}
}
