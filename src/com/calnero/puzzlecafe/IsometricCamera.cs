/*
 * Turns touch input into panning, flinging and pinch zooming for an orthographic camera seen at an
 * isometric angle. It keeps the camera inside hard bounds and eases it back inside soft bounds
 * once the touch ends. Positions live in two spaces: the transform's world XZ position and a
 * projected space from ProjectOnXZ, where all bounds are compared. Start waits for the
 * configuration manager before loading zoom and bound values, and Update then reads touches each
 * frame unless a popup is open. Clamping and the pinch branch set the _panLimitPassed and
 * _zoomLimitPassed flags, and a later Update with fewer fingers turns them into snap-back tweens
 * that block the matching input until they complete.
 */
using System.Collections;
using System.Diagnostics;
using DG.Tweening;
using UnityEngine;
using Zenject;
using Debug = UnityEngine.Debug;

namespace com.calnero.puzzlecafe
{
	public class IsometricCamera : MonoBehaviour
	{
		[Inject]
		PopupManager popupManager;

		[Inject]
		GameConfigurationManager configurationManager;

		public Camera Camera;

		/// <summary>
		/// Hard bounds are in projected space, and LimitCameraPosition keeps the projected camera
		/// centre at least half the visible extent inside them.
		/// </summary>
		[Header("Hard Limits")] [SerializeField]
		public Vector3 WorldLowerBound = new Vector3(-150, -150, -150);

		[SerializeField] public Vector3 WorldUpperBound = new Vector3(150, 150, 150);
		[SerializeField] public Vector2 ZoomLimit = new Vector2(1, 10);

		/// <summary>
		/// Soft bounds mark where the camera eases back to after touches end; Start places them one
		/// unit inside the hard bounds.
		/// </summary>
		[Header("Soft Limits")] [SerializeField]
		public Vector3 WorldSoftLowerBound = new Vector3(-150, -150, -150);

		[SerializeField] public Vector3 WorldSoftUpperBound = new Vector3(150, 150, 150);
		/// <summary>
		/// Pinch zoom may pass this range up to ZoomLimit, after which StartZoomLimitTween eases
		/// the orthographic size back to the nearer end.
		/// </summary>
		[SerializeField] public Vector2 ZoomSoftLimit = new Vector2(3, 7);

		[Header("Thresholds and Multipliers")] [SerializeField]
		private float PanLimitTweenSpeed = 4;

		[SerializeField] private float PanThreshold;
		/// <summary>
		/// Compared against the touch delta as a fraction of screen width and height, so a 20 pixel
		/// horizontal move on a 1000 pixel wide screen gives 0.02 and counts as a fling.
		/// </summary>
		[SerializeField] private float PushThreshold = 0.01f;
		[SerializeField] private float PushForce = 5;

		[SerializeField] private bool _canPan = true;
		[SerializeField] private bool _canZoom = true;

		[Header("Debug")] [SerializeField] private bool LogEnabled;
		[SerializeField] private bool _zoomLimitPassed;
		[SerializeField] private bool _panLimitPassed;

		/// <summary>
		/// The getter maps world (x, z) to ((x + z) / 2, (z - x) / 2) and the setter inverts it, so
		/// world (2, 0, 4) reads as (3, 0, 1) and writing (3, 0, 1) restores (2, 0, 4); the setter
		/// always sets y to 0.
		/// </summary>
		public Vector3 ProjectionVector
		{
			get => ProjectOnXZ(Camera.transform.position);
			private set =>
				Camera.transform.position = new Vector3(value.x - value.z, 0, value.x + value.z);
		}

		private Vector3 ProjectOnXZ(Vector3 pos)
		{
			return new Vector3(pos.x + pos.z, 0, pos.z - pos.x) / 2;
		}

		/// <summary>
		/// Turning enabled off stops Update, so no touch handling or snap-back starts until it is
		/// turned on again.
		/// </summary>
		public void SetUserInteraction(bool value)
		{
			enabled = value;
			_canPan = value;
			_canZoom = value;
		}

		private IEnumerator Start()
		{
			// Values are only read once configuration is ready; the wait is skipped when it
			// already is.
			if (!configurationManager.IsReady())
			{
				yield return new WaitUntil(() => configurationManager.IsReady());
			}

			Camera.orthographicSize =
				configurationManager.GetFloatConfiguration("Camera.ZoomLevel.Default");
			ZoomLimit =
				new Vector2(configurationManager.GetFloatConfiguration("Camera.ZoomLevel.HardMin"),
					configurationManager.GetFloatConfiguration("Camera.ZoomLevel.HardMax"));
			ZoomSoftLimit =
				new Vector2(configurationManager.GetFloatConfiguration("Camera.ZoomLevel.SoftMin"),
					configurationManager.GetFloatConfiguration("Camera.ZoomLevel.SoftMax"));

			// Only x and z come from configuration, with the given defaults when a key is absent;
			// y stays 0.
			WorldLowerBound = new Vector3(
				configurationManager.GetFloatConfiguration("Camera.WorldLowerBound.x", -25),
				0,
				configurationManager.GetFloatConfiguration("Camera.WorldLowerBound.z", -16.6f));
			WorldUpperBound = new Vector3(
				configurationManager.GetFloatConfiguration("Camera.WorldUpperBound.x", 18.25f),
				0,
				configurationManager.GetFloatConfiguration("Camera.WorldUpperBound.z", 45));
			WorldSoftLowerBound = WorldLowerBound + Vector3.one;
			WorldSoftUpperBound = WorldUpperBound - Vector3.one;
		}

		private void Update()
		{
			// While any popup is open, touches are ignored and pending snap-backs wait.
			if (popupManager != null)
			{
				if (popupManager.IsAnyPopupOpen() )
				{
					return;
				}
			}

			// Snap-backs start only once the fingers are lifted (pan with no touches, zoom with
			// fewer than two), so the user can drag past the soft limits while still touching.
			if (_panLimitPassed && InputHelper.TouchCount < 1)
			{
				StartPanLimitTween();
			}

			if (_zoomLimitPassed && InputHelper.TouchCount < 2)
			{
				StartZoomLimitTween();
			}

			if (_canPan && InputHelper.TouchCount == 1)
			{
				var touch = InputHelper.GetTouch(0);
				var touchDeltaPosition = touch.deltaPosition;

				// The world delta is where the finger is minus where it was last frame, both
				// unprojected through the current camera.
				var touchWorldDeltaPosition = Camera.ScreenToWorldPoint(touch.position) -
				                              Camera.ScreenToWorldPoint(touch.position -
				                                                        touch.deltaPosition);

				if ((new Vector2(touchDeltaPosition.x / Screen.width, touchDeltaPosition.y / Screen.height))
				    .magnitude > PushThreshold && InputHelper.GetTouch(0).phase == TouchPhase.Ended)
				{
					//Else if there is a fling liike canvas movement, push the movement by hard
					_canPan = false;
					// The fling target is PushForce times the flattened drag, clamped to the soft
					// bounds shrunk by half the view; panning stays blocked until the 0.25 second
					// tween finishes.
					var toPos = Camera.transform.position -
					            PushForce * WorldToIsometricPoint(touchWorldDeltaPosition);
					var projection = ProjectOnXZ(toPos);
					var halfCameraSize = GetCameraHalfSize();

					projection = ClampVector3(projection, WorldSoftLowerBound + halfCameraSize,
						WorldSoftUpperBound - halfCameraSize);

					toPos = new Vector3(projection.x - projection.z, 0, projection.x + projection.z);
					Camera.transform.DOLocalMove(toPos, 0.25f, false).SetEase(Ease.OutQuad)
						.OnComplete(() => _canPan = true);
				}
				else if (touchWorldDeltaPosition.magnitude > PanThreshold)
				{
					// A normal drag moves only while the finger moves and the delta exceeds
					// PanThreshold; subtracting makes the content follow the finger.
					if (InputHelper.GetTouch(0).phase == TouchPhase.Moved)
					{
						Camera.transform.position -= WorldToIsometricPoint(touchWorldDeltaPosition);
					}
				}

				// Runs after either branch, so the hard bounds hold and _panLimitPassed matches
				// the new position.
				LimitCameraPosition();
			}
			else if (_canZoom && InputHelper.TouchCount == 2)
			{
				#region ZoomInDynamic

				var touchZero = InputHelper.GetTouch(0);
				var touchOne = InputHelper.GetTouch(1);

				var zeroDiffPos = (Camera.ScreenToWorldPoint(touchZero.position) -
				                   Camera.ScreenToWorldPoint(touchZero.deltaPosition)) -
				                  (Camera.ScreenToWorldPoint(touchOne.position) -
				                   Camera.ScreenToWorldPoint(touchOne.deltaPosition));
				var zeroDiffPointsMag = (zeroDiffPos).magnitude;

				var oneDiffPos = (Camera.ScreenToWorldPoint(touchZero.position)) -
				                 (Camera.ScreenToWorldPoint(touchOne.position));
				var oneDiffPointsMag = (oneDiffPos).magnitude;

				// The difference of the two magnitudes is added straight to the orthographic size
				// and clamped to the hard range; only the soft range decides _zoomLimitPassed.
				var zoomChange = zeroDiffPointsMag - oneDiffPointsMag;

				if (Mathf.Abs(zoomChange) > 0)
				{
					Camera.orthographicSize += zoomChange;
					Camera.orthographicSize =
						Mathf.Clamp(Camera.orthographicSize, ZoomLimit.x, ZoomLimit.y);
					// Zooming changes the visible half size, so the position is limited again.
					LimitCameraPosition();
					if (Camera.orthographicSize < ZoomSoftLimit.x ||
					    Camera.orthographicSize > ZoomSoftLimit.y)
					{
						_zoomLimitPassed = true;
					}
					else
					{
						_zoomLimitPassed = false;
					}
				}

				#endregion
			}
			else if (_canPan && InputHelper.TouchCount > 2)
			{
				// With three or more fingers, the camera pans by the average delta at the average
				// screen position, so the fingers act as one.
				var average = Vector2.zero;
				var avaregeScreenPos = Vector2.zero;

				foreach (var touch in InputHelper.GetTouches())
				{
					average += touch.deltaPosition;
					avaregeScreenPos += touch.position;
				}

				average /= InputHelper.TouchCount;
				avaregeScreenPos /= InputHelper.TouchCount;

				var direction = Camera.ScreenToWorldPoint(avaregeScreenPos) -
				                Camera.ScreenToWorldPoint(avaregeScreenPos - average);
				if (direction.magnitude > PanThreshold)
				{
					Camera.transform.position -= WorldToIsometricPoint(direction);
				}

				LimitCameraPosition();
			}
		}

		/// <summary>
		/// Eases to whichever soft end the size passed; zoom input stays blocked until completion,
		/// so the pinch branch cannot overwrite the tweened size.
		/// </summary>
		private void StartZoomLimitTween()
		{
			_canZoom = false;
			_zoomLimitPassed = false;
			if (Camera.orthographicSize < ZoomSoftLimit.x)
			{
				Camera.DOOrthoSize(ZoomSoftLimit.x, 0.25f).OnComplete(() => _canZoom = true);
			}
			else
			{
				Camera.DOOrthoSize(ZoomSoftLimit.y, 0.25f).OnComplete(() => _canZoom = true);
			}
		}

		private void StartPanLimitTween()
		{
			_canPan = false;
			_panLimitPassed = false;
			var halfSize = GetCameraHalfSize();
			var _xDif = 0f;
			var _zDif = 0f;

			// Overshoot per axis: with projected x 10, half size 3 and soft upper 12, _xDif is 1
			// and the tween ends at x 9; with x -14 and soft lower -16, _xDif is -1 and it ends at
			// -13.
			if (ProjectionVector.x + halfSize.x > WorldSoftUpperBound.x)
			{
				_xDif = ProjectionVector.x + halfSize.x - WorldSoftUpperBound.x;
			}

			if (ProjectionVector.z + halfSize.z > WorldSoftUpperBound.z)
			{
				_zDif = ProjectionVector.z + halfSize.z - WorldSoftUpperBound.z;
			}

			// Lower checks run after the upper ones, so when the view overshoots both sides of an
			// axis the lower overshoot decides.
			if (ProjectionVector.x - halfSize.x < WorldSoftLowerBound.x)
			{
				_xDif = ProjectionVector.x - WorldSoftLowerBound.x - halfSize.x;
			}

			if (ProjectionVector.z - halfSize.z < WorldSoftLowerBound.z)
			{
				_zDif = ProjectionVector.z - WorldSoftLowerBound.z - halfSize.z;
			}

			transform.DOKill();
			// Tweens through the ProjectionVector property so motion follows projected axes;
			// SetSpeedBased makes PanLimitTweenSpeed a speed rather than a duration.
			DOTween.To(() => ProjectionVector, x => ProjectionVector = x,
					ProjectionVector - new Vector3(_xDif, 0, _zDif), PanLimitTweenSpeed)
				.SetSpeedBased().SetEase(Ease.Flash).OnComplete(() => _canPan = true);
		}

		/// <summary>
		/// Clamps to the hard bounds at once but only flags soft-bound overshoot, which Update
		/// turns into a tween when touches end.
		/// </summary>
		private void LimitCameraPosition()
		{
			var halfSize = GetCameraHalfSize();
			ProjectionVector = ClampVector3(ProjectionVector, WorldLowerBound + halfSize,
				WorldUpperBound - halfSize);
			if (ProjectionVector.x < (WorldSoftLowerBound.x + halfSize.x) ||
			    ProjectionVector.x > (WorldSoftUpperBound.x - halfSize.x) ||
			    ProjectionVector.z < (WorldSoftLowerBound.z + halfSize.z) ||
			    ProjectionVector.z > (WorldSoftUpperBound.z - halfSize.z))
			{
				_panLimitPassed = true;
			}
			else
			{
				_panLimitPassed = false;
			}
		}

		private static Vector3 ClampVector3(Vector3 vector, Vector3 min, Vector3 max)
		{
			var x = Mathf.Clamp(vector.x, min.x, max.x);
			var y = Mathf.Clamp(vector.y, min.y, max.y);
			var z = Mathf.Clamp(vector.z, min.z, max.z);
			return new Vector3(x, y, z);
		}

		/// <summary>
		/// Folds height into the ground plane: y is subtracted from x and added to z, each scaled
		/// by a fixed factor, and y becomes 0, so (1, 0, 1) stays (1, 0, 1).
		/// </summary>
		public static Vector3 WorldToIsometricPoint(Vector3 worldPoint)
		{
			var angle = 1.224745f;
			var xx = worldPoint.x - (worldPoint.y * angle);
			var yy = worldPoint.z + (worldPoint.y * angle);
			return new Vector3(xx, 0, yy);
		}

		/// <summary>
		/// Unprojects and flattens the bottom-left and top-right screen corners and halves their
		/// difference into a half diagonal. It then converts that into projected axes with the
		/// ProjectOnXZ formula.
		/// </summary>
		private Vector3 GetCameraHalfSize()
		{
			var diff = (WorldToIsometricPoint(Camera.ScreenToWorldPoint(new Vector3(Screen.width,
					Screen.height))) -
			            WorldToIsometricPoint(Camera.ScreenToWorldPoint(new Vector3(0, 0, 0)))) /
			           2;
			return (new Vector3(diff.x + diff.z, 0, diff.z - diff.x) / 2);
		}

		/// <summary>
		/// Gives a screen point in the same projected space as ProjectionVector and the bounds.
		/// </summary>
		public Vector3 GetPointData(Vector3 screenPoint)
		{
			return ProjectOnXZ(WorldToIsometricPoint(Camera.ScreenToWorldPoint(screenPoint)));
		}

		private void DoMouseWorkarounds()
		{
		}

		private void CalculateMouseWheelZoom()
		{
			if (_canZoom)
			{
				if (Mathf.Abs(Input.mouseScrollDelta.y) > 0)
				{
					Camera.orthographicSize -= Input.mouseScrollDelta.y * Time.deltaTime * 5;
					Camera.orthographicSize =
						Mathf.Clamp(Camera.orthographicSize, ZoomLimit.x, ZoomLimit.y);
					LimitCameraPosition();
					if (Camera.orthographicSize < ZoomSoftLimit.x ||
					    Camera.orthographicSize > ZoomSoftLimit.y)
					{
						_zoomLimitPassed = true;
					}
				}
			}
		}

		public IsometricCamera()
		{
		}

		/// <summary>
		/// Makes the current bottom-left screen corner the soft lower bound and sets the hard lower
		/// bound two units beyond it on x and z.
		/// </summary>
		[ContextMenu("SetHereLowerBound")]
		private void SetHereLowerBound()
		{
			var assign = WorldToIsometricPoint(
				Camera.ScreenToWorldPoint(
					new Vector3(0, 0,
						0)));
			WorldSoftLowerBound = new Vector3(assign.x + assign.z, 0, assign.z - assign.x) / 2;
			WorldLowerBound = WorldSoftLowerBound - new Vector3(2, 0, 2);
		}

		[ContextMenu("SetHereUpperBound")]
		private void SetHereUpperBound()
		{
		}

		/// <summary>
		/// Int extremes stand for unbounded panning, and both zoom ranges widen to 0 to 100.
		/// </summary>
		[ContextMenu("DisableAllLimits")]
		public void DisableAllLimits()
		{
			WorldLowerBound = Vector3.one * int.MinValue;
			WorldSoftLowerBound = Vector3.one * int.MinValue;
			WorldUpperBound = Vector3.one * int.MaxValue;
			WorldSoftUpperBound = Vector3.one * int.MaxValue;
			ZoomLimit = new Vector2(0, 100);
			ZoomSoftLimit = new Vector2(0, 100);
		}

		/// <summary>
		/// The Conditional attribute drops calls to Log from builds without UNITY_EDITOR, and
		/// LogEnabled gates it in the editor.
		/// </summary>
		[Conditional("UNITY_EDITOR")]
		private void Log(string str)
		{
			if (LogEnabled)
			{
				Debug.Log("IsometricCamera " + str);
			}
		}

		private void SetProjectionVector(Vector3 x)
		{
			ProjectionVector = x;
		}

		private void EnablePan()
		{
			_canPan = true;
		}
	}
}
