/*
 * Drives the camera rig by following a target or by scripted tweens, and switches
 * IsometricCamera's touch handling off meanwhile. Start subscribes to cutscene signals and
 * disables this component, so Update, which moves this transform to the flattened target position,
 * runs only after a follow mode starts. MoveTo, ZoomTo and Shake turn interaction off and return
 * the tween, leaving the caller to turn it back on, as EditorMoveAndZoomExample does on
 * completion.
 */
using DG.Tweening;
using UnityEngine;
using Zenject;

namespace com.calnero.puzzlecafe
{
	public class IsometricCameraController : MonoBehaviour
	{
		[Inject]
		private SignalBus _signalBus;
		/// <summary>
		/// Set once Start subscribes, so OnDestroy only unsubscribes what was subscribed.
		/// </summary>
		private bool isCutsceneSignalListening;

		[SerializeField] private IsometricCamera IsometricCamera;
		[SerializeField] private Transform FollowTarget;

		private void Start()
		{
			_signalBus.Subscribe<CutsceneSignal>(OnCutscene);
			isCutsceneSignalListening = true;
			enabled = false;
		}

		private void OnCutscene(CutsceneSignal cutsceneSignal)
		{
			// Touch input is off while a cutscene runs and back on when it ends.
			SetUserInteraction(!cutsceneSignal.IsStarted);
		}

		private void Update()
		{
			// FollowTarget must be set while this component is enabled.
			transform.position = IsometricCamera.WorldToIsometricPoint(FollowTarget.position);
		}

		public void SetUserInteraction(bool value)
		{
			IsometricCamera.SetUserInteraction(value);
		}

		public void StartFallowMode(Transform target)
		{
			SetUserInteraction(false);
			FollowTarget = target;
			enabled = true;
		}

		[ContextMenu("StoptFallowMode")]
		public void StoptFallowMode()
		{
			FollowTarget = null;
			enabled = false;
		}

		[ContextMenu("StartFallowMode")]
		public void EditorStarFallowMode()
		{
			if (FollowTarget != null)
			{
				IsometricCamera.SetUserInteraction(false);
				enabled = true;
			}
			else
			{
				Debug.LogError("FollowTarget is null.");
			}
		}


		public Tweener MoveTo(Vector3 position, float duration)
		{
			// The target is flattened with WorldToIsometricPoint, so its height is folded into x
			// and z before the camera transform moves there.
			position = IsometricCamera.WorldToIsometricPoint(position);
			SetUserInteraction(false);
			return IsometricCamera.transform.DOMove(position, duration);
		}

		public Tweener MoveTo(float xPosition, float zPosition, float duration)
		{
			return MoveTo(new Vector3(xPosition, 0, zPosition), duration);
		}

		public Tweener ZoomTo(float value, float duration)
		{
			SetUserInteraction(false);
			return IsometricCamera.Camera.DOOrthoSize(value, duration);
		}

		public Tweener Shake(float duration, float strength)
		{
			SetUserInteraction(false);
			return IsometricCamera.Camera.DOShakePosition(duration, strength, 10, 90, true);
		}

		[ContextMenu("MoveAndZoom")]
		private void EditorMoveAndZoomExample()
		{
			DOTween.Sequence().Join(MoveTo(10f, 10f, 3f)).Join(ZoomTo(5f, 3f))
				.Play()
				.OnComplete(() => SetUserInteraction(true));
		}

		private void OnDestroy()
		{
			if (isCutsceneSignalListening)
			{
				_signalBus.Unsubscribe<CutsceneSignal>(OnCutscene);
				isCutsceneSignalListening = false;
			}
		}
	}
}
