/*
 * Turns the first touch each frame into press, hold, focus-loss and drag-abort callbacks on
 * registered InteractionItemRegister objects. Update raycasts from the injected camera and picks
 * the first register whose visuals own the hit collider. It then advances a state machine kept in
 * the private fields, with CheckDrag setting _dragDetected along the way. Releasing the touch
 * fires OnHoldEnd, or OnPressed plus interactionSignal, and then resets every field.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Zenject;
using com.calnero.puzzlecafe;

public class ItemInteractionManager : MonoBehaviour
{
	[Inject] Camera _raycastCamera;

	public event Action<ItemInteractionData> interactionSignal;

	InteractionItemRegister CurrentActive;
	List<InteractionItemRegister> intereactionItemList = new List<InteractionItemRegister>();
	bool _pressed;
	bool _holdStarted;
	bool _holdAborted;
	bool _mouseUpRequired;
	float _holdTime;
	bool _dragDetected;
	Vector3 _pastDragPosition = Vector3.zero;
	float _dragThreshold = 5;
	private float _dragDistanceOnHold;
	private float _dragDistanceThreshold;
	private bool _isPointerOverUi;
	List<string> _lockList = new List<string>();

	public void Awake()
  {
	  // Scales the drag threshold with screen density, never below 5 pixels: 160 dpi keeps 5, and
	  // 480 dpi gives 15.
	  _dragThreshold = Mathf.Max(_dragThreshold, (int)(_dragThreshold * Screen.dpi / 160f));
	  _dragDistanceThreshold = _dragThreshold + 10;
  }

	void Update()
	{
		// Any lock key added through DisableInteraction suspends all touch handling.
		if (_lockList.Count > 0)
		{
			return;
		}

		if (_raycastCamera == null)
		{
            return;
		}
		
		ItemVisualBase activeVisualItemBase = null;
		InteractionItemRegister activeRegister = null;
		
		if (InputHelper.TouchCount == 0)
		{
            return;
		}
		
		Touch touch = InputHelper.GetTouch(0);
		_isPointerOverUi = UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(touch.fingerId);

		if (!_isPointerOverUi && touch.phase != TouchPhase.Ended && touch.phase != TouchPhase.Canceled)
		{
			// Set once the finger slid to another register, and input then waits until the touch
			// ends.
			if (_mouseUpRequired)
			{
				return;
			}
			
			CheckDrag(touch);
			
			Collider activeCollider = null;
			RaycastHit hit;
			if (Physics.Raycast(_raycastCamera.ScreenPointToRay(touch.position), out hit))
			{
				if (hit.collider != null)
				{
					activeCollider = hit.collider;
				}
			}

			if (activeCollider != null)
			{
				foreach (InteractionItemRegister eir in intereactionItemList)
				{
					activeVisualItemBase = eir.GetVisualColliders(activeCollider);

					if (activeVisualItemBase != null)
					{
						activeRegister = eir;
						activeRegister.lastActiveVisual = activeVisualItemBase;
						break;
					}
				}
			}

			if (CurrentActive == null)
			{
				CurrentActive = activeRegister;
				_holdTime = 0.0f;
				
				if (CurrentActive != null)
				{
					if (CurrentActive.OnPressedDown != null)
					{
						CurrentActive.OnPressedDown(activeVisualItemBase);
					}
				}
			}
			else if (CurrentActive == activeRegister)
			{
				if (!_holdAborted)
				{
					_holdTime += Time.deltaTime;
					// After more than 0.25 seconds on one register, OnHoldStart fires once. Every
					// other frame, including frames after the hold began, repeats OnPressedDown.
					if (_holdTime > 0.25f && !_holdStarted)
					{
						_holdStarted = true;
						
						if (CurrentActive.OnHoldStart != null)
						{
							CurrentActive.OnHoldStart(CurrentActive.lastActiveVisual);
						}
					}
					else
					{
						if (CurrentActive.OnPressedDown != null)
						{
							CurrentActive.OnPressedDown(CurrentActive.lastActiveVisual);
						}
					}
					
					if (_holdStarted)
					{
						if (!_dragDetected)
						{
							if (CurrentActive.OnHold != null)
							{
								CurrentActive.OnHold(CurrentActive.lastActiveVisual);
							}
						}
						else
						{
							// A drag during a hold aborts it, and _holdAborted stays set until
							// release, so no hold end or press fires on release.
							_holdStarted = false;
							_holdTime = 0.0f;
							_holdAborted = true;
							_dragDistanceOnHold = 0.0f;

							if (CurrentActive.OnHoldAborted != null)
							{
								CurrentActive.OnHoldAborted(CurrentActive.lastActiveVisual);
							}
						}
					}
				}
			}
			else
			{
				// The finger left the current register. That register gets OnHoldEnd or
				// OnFocusLost with a null visual, and whatever is hit now, possibly nothing,
				// becomes current.
				if (_holdStarted)
				{
					if (CurrentActive.OnHoldEnd != null)
					{
						CurrentActive.OnHoldEnd(null);
					}
				}
				else
				{
					if (CurrentActive.OnFocusLost != null)
					{
						CurrentActive.OnFocusLost(null);
					}
				}
				
				_holdStarted = false;
				_holdTime = 0;
				_dragDistanceOnHold = 0.0f;
				_mouseUpRequired = true;
				CurrentActive = activeRegister;
			}
		}
		
		if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
		{
			if (CurrentActive != null)
			{
				if (_holdStarted && !_holdAborted)
				{
					if (CurrentActive.OnHoldEnd != null)
					{
						CurrentActive.OnHoldEnd(CurrentActive.lastActiveVisual);
					}
				}
				else if (!_holdAborted)
				{
					if (!_isPointerOverUi)
					{
						if (CurrentActive.OnPressed != null)
						{
							// _dragDetected comes from the last CheckDrag call, so a release right
							// after a fast move fires no press.
							if (!_dragDetected)
							{
								CurrentActive.OnPressed(CurrentActive.lastActiveVisual);

								if (interactionSignal != null)
								{
									interactionSignal(new ItemInteractionData()
									{
										itemRegister = CurrentActive
									});
								}
							}
						}
					}
				}
				
				CurrentActive = null;
			}
			_holdStarted = false;
			_holdTime = 0.0f;
			_holdAborted = false;
			_dragDetected = false;
			_mouseUpRequired = false;
			_dragDistanceOnHold = 0.0f;
			_pastDragPosition = Vector3.zero;
		}
	}

	void CheckDrag(Touch touch)
	{
		// Vector3.zero marks that there is no previous sample, so this call only stores the
		// position.
		if (_pastDragPosition == Vector3.zero)
		{
			_pastDragPosition = touch.position;
		}
		else
		{
			float dragDistance = Mathf.Abs(Vector3.Distance(touch.position, _pastDragPosition));
			_pastDragPosition = touch.position;

			if (dragDistance > _dragThreshold)
			{
				_dragDetected = true;
			}
			else
			{
				_dragDetected = false;
			}

			if (_holdStarted)
			{
				// At 160 dpi, moving 3 pixels per frame never passes 5. During a hold, though, six
				// such frames total 18, which is beyond 15 and counts as a drag.
				_dragDistanceOnHold += dragDistance;

				if (_dragDistanceOnHold > _dragDistanceThreshold)
				{
					_dragDetected = true;
				}
			}
		}
	}

	public void Register(InteractionItemRegister register)
	{
		if (!intereactionItemList.Contains(register))
		{
			intereactionItemList.Add(register);
		}
	}

	public void UnRegister(GameObject registeredObject)
	{

	}

	public void DisableInteraction(string lockKey)
	{
		// Each key is stored once, so one EnableInteraction call per key lifts it, and input
		// resumes only when no keys remain.
		if (!_lockList.Contains(lockKey))
		{
			_lockList.Add(lockKey);
		}
	}

	public void EnableInteraction(string lockKey)
	{
		_lockList.Remove(lockKey);
	}
}

/// <summary>
/// Payload of interactionSignal, naming the register that received a completed press.
/// </summary>
public class ItemInteractionData
{
	public InteractionItemRegister itemRegister;
}
