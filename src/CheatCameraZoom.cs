/*
 * Cheat for editing the main IsometricCamera's hard and soft zoom ranges. Prepare caches the
 * camera, shows its orthographic size, and adds buttons to restore the configured defaults or lift
 * limits. It also fills four float arguments from the current ranges, and ApplyCheat writes them
 * back. Each Vector2 holds the zoom-in bound in x and the zoom-out bound in y.
 */
using com.calnero.managers.cheatManager;
using com.calnero.puzzlecafe;
using UnityEngine;
using Zenject;

public class CheatCameraZoom : BaseCheat
{
    [Inject]
    private GameConfigurationManager _configurationManager;
    /// <summary>
    /// Set in Prepare; ApplyCheat and the buttons depend on Prepare having run first.
    /// </summary>
    private IsometricCamera _camera;

    public override void ApplyCheat()
    {
        // Value is read without a null check, so all four float arguments must hold a value.
        _camera.ZoomLimit = new Vector2(CheatArgumentHelper.GetFloatArgument(this, "Zoom Limit").Value,
            CheatArgumentHelper.GetFloatArgument(this, "Zoom Out Limit").Value);
        _camera.ZoomSoftLimit = new Vector2(CheatArgumentHelper.GetFloatArgument(this, "Zoom Soft Limit").Value,
            CheatArgumentHelper.GetFloatArgument(this, "Zoom Out Soft Limit").Value);
    }

    public override void Prepare()
    {
        _camera = Camera.main.GetComponent<IsometricCamera>();
        CheatArgumentHelper.SetInfo(this, "Current Zoom: ", _camera.Camera.orthographicSize.ToString());

        CheatArgumentHelper.SetButtonArgument(this, "Restore Defaults", RestoreDefaultZoom);
        // The method group binds to the camera cached above, so the button keeps acting on that
        // instance.
        CheatArgumentHelper.SetButtonArgument(this, "Disable All Limits", _camera.DisableAllLimits);
        CheatArgumentHelper.SetButtonArgument(this, "Disable Zoom Limits", DisableZoomLimits);

        CheatArgumentHelper.SetFloatArgument(this, "Zoom Limit", _camera.ZoomLimit.x);
        CheatArgumentHelper.SetFloatArgument(this, "Zoom Soft Limit", _camera.ZoomSoftLimit.x);
        CheatArgumentHelper.SetFloatArgument(this, "Zoom Out Soft Limit", _camera.ZoomSoftLimit.y);
        CheatArgumentHelper.SetFloatArgument(this, "Zoom Out Limit", _camera.ZoomLimit.y);
    }

    void RestoreDefaultZoom()
    {
        // Any missing configuration key gives 0, the default passed here.
        _camera.ZoomLimit = new Vector2(_configurationManager.GetFloatConfiguration("Camera.ZoomLevel.HardMin", 0),
            _configurationManager.GetFloatConfiguration("Camera.ZoomLevel.HardMax", 0));
        _camera.ZoomSoftLimit = new Vector2(_configurationManager.GetFloatConfiguration("Camera.ZoomLevel.SoftMin", 0),
            _configurationManager.GetFloatConfiguration("Camera.ZoomLevel.SoftMax", 0));
    }

    void DisableZoomLimits()
    {
        // Sets both ranges to 0..100 and leaves other camera limits alone, unlike Disable All
        // Limits.
        _camera.ZoomLimit = new Vector2(0, 100);
        _camera.ZoomSoftLimit = new Vector2(0, 100);
    }
}
