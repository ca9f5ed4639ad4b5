/*
 * Spins a wheel through four phases driven from FixedUpdate: speed up at a constant rate to
 * MaxSpeed, hold that speed, then slow down evenly to land near a target angle. Spin starts the
 * motion and enables the component; Stop either ends the constant phase at once or, if called
 * during speed up, sets a flag that FixedUpdate acts on when full speed is reached. When speed
 * drops below zero the wheel disables itself, plays the win animation and runs the completion
 * callback.
 */
using System;
using UnityEngine;

public class SpinWheel : MonoBehaviour {
#pragma warning disable 0649
	[SerializeField] float MaxSpeed = 180;
	[SerializeField] float SpeedUpDuration = 1.5f;
	[SerializeField] float MinimumSlowDownDuration = 3.5f;

	[SerializeField] private Sprite JackpotSprite;
	[SerializeField] private Animator BulpAnimator;
#pragma warning restore 0649

	float _speed;
	float _acceleration;
	Action _onComplete;
	float _targetRotation;
	float _slowDownDuration;
	bool _stopOnConstantSpeed;

	Phase _phase;

	public void Spin(float targetRotation, Action onComplete = null)
	{
		// With the defaults 180 / 1.5, speed rises by 120 degrees per second each second.
		_acceleration = MaxSpeed / SpeedUpDuration;
		_onComplete = onComplete;

		_phase = Phase.SpeedUp;
		_stopOnConstantSpeed = false;
		_targetRotation = targetRotation;
		enabled = true;
	}

	public void Stop()
	{
		if (_phase == Phase.SpeedUp)
		{
			_stopOnConstantSpeed = true;
		}
		else if (_phase == Phase.ConstantSpeed)
		{
			_phase = Phase.SlowDown;
			
		 	// The wheel turns around Vector3.back, so its z angle falls; this is the angle still
		 	// to travel, plus a random whole-degree offset from -10 to 9.
		 	float distance = transform.eulerAngles.z - _targetRotation;
			distance += UnityEngine.Random.Range(-10, 10);
			
			_slowDownDuration = 0;
			// Stopping evenly from speed v over distance d takes 2d/v seconds, so full turns are
			// added until that time reaches the minimum. Example: v 180, distance 20 gives 380
			// degrees and 4.22 s, which is at least 3.5, so the loop stops.
			while (_slowDownDuration < MinimumSlowDownDuration)
			{
				distance += 360;
				_slowDownDuration = 2 * distance / _speed;
			}
			
			// Constant deceleration that brings the speed to zero exactly at the end of the
			// computed duration.
			_acceleration = -_speed / _slowDownDuration;
			
		}
		else
		{
			Debug.LogError("Unexpected stop command on spin.");
		}
	}

	private void FixedUpdate()
	{
		transform.Rotate(Vector3.back, _speed * Time.fixedDeltaTime);
		_speed += _acceleration * Time.fixedDeltaTime;

		// The speed can pass MaxSpeed by one step, so it is clamped before the constant phase
		// begins.
		if (_phase == Phase.SpeedUp && _speed > MaxSpeed)
		{
			_speed = MaxSpeed;
			_phase = Phase.ConstantSpeed;
			_acceleration = 0;
		} 
		else if (_phase == Phase.ConstantSpeed && _stopOnConstantSpeed)
		{
			Stop();
		}
		else if (_phase == Phase.SlowDown && _speed < 0)
		{
			_phase = Phase.Idle;
			enabled = false;
			BulpAnimator.Play("BulbLights_Win");
			_onComplete?.Invoke();
		}
	}

	public Sprite GetJackpotSprite()
	{
		return JackpotSprite;
	}

	/// <summary>
	/// Idle is the first value, so a new wheel starts Idle, and Stop before Spin logs an error.
	/// </summary>
	private enum Phase
	{
		Idle, SpeedUp, ConstantSpeed, SlowDown
	}
}
