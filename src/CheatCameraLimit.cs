/*
 * Cheat that removes every limit on the main camera's IsometricCamera, opens the camera settings
 * popup prefab under the popup manager's default container, and hides the cheat popup. It needs
 * Camera.main to carry an IsometricCamera.
 */
using com.calnero.managers.cheatManager;
using com.calnero.puzzlecafe;
using UnityEngine;
using Zenject;

public class CheatCameraLimit : BaseCheat
{
	[Inject]
	private PopupPrefabManager _popupPrefabManager;
	[Inject]
	private PopupManager _popupManager;

	private IsometricCamera _isometricCamera;

	public override void ApplyCheat()
	{
		_isometricCamera = Camera.main.GetComponent<IsometricCamera>();
		_isometricCamera.DisableAllLimits();

		// Open popup
		var popup = _popupPrefabManager.GetPrefab("CameraSettingsPopup");
		GameObject.Instantiate(popup, _popupManager.DefaultContainer);
		_popupManager.Hide<CheatPopup>();
	}

	public override void Prepare()
	{
	}
}
