/*
 * A calibration tool for the isometric camera's bounds. Start zooms the camera out to orthographic
 * size 24, hides the HUD and links buttons and sliders to the bounds and zoom limits; OnDestroy
 * restores size 4 and the HUD's alpha. Every frame, Update shows the ground coordinates under the
 * four screen corners and the current zoom. It also shows guidance text that advances after the
 * hard max is set and again after the hard min is set. Once both are set, the text lists the
 * WorldLowerBound and WorldUpperBound values to copy. The ready flags stay set for the life of the
 * popup.
 */
using com.calnero.puzzlecafe;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class CameraSettingsPopup : BasePopup
{
    [SerializeField] private Text TopLeft;
    [SerializeField] private Text TopRight;
    [SerializeField] private Text BottomLeft;
    [SerializeField] private Text BottomRight;
    [SerializeField] private Text CurrentZoom;

    [SerializeField] private Button SoftMin;
    [SerializeField] private Button SoftMax;
    [SerializeField] private Button HardMin;
    [SerializeField] private Button HardMax;
    [SerializeField] private Button ResetMin;
    [SerializeField] private Button ResetMax;
    [SerializeField] private Button CloseButton;

    [SerializeField] private LabeledSlider SZoomMin;
    [SerializeField] private LabeledSlider SZoomMax;
    [SerializeField] private LabeledSlider HZoomMin;
    [SerializeField] private LabeledSlider HZoomMax;

    [SerializeField] private TextMeshProUGUI InfoText;

    private IsometricCamera _isometricCamera;

    private Vector3 _topLeftPoint;
    private Vector3 _topRightPoint;
    private Vector3 _bottomLeftPoint;
    private Vector3 _bottomRightPoint;

    private bool _leftReady;
    private bool _rightReady;

	[Inject]
    private SceneResourceHolder _sceneResourceHolder;

    void Start()
    {
        _isometricCamera = _sceneResourceHolder.GetMainCamera().GetComponent<IsometricCamera>();
        // These are screen corners in pixels with the origin at the bottom left. They are captured
        // once, so a later resolution change is not reflected.
        _topLeftPoint = new Vector3(0, Screen.height, 0);
        _topRightPoint = new Vector3(Screen.width, Screen.height, 0);
        _bottomLeftPoint = Vector3.zero;
        _bottomRightPoint = new Vector3(Screen.width, 0, 0);

        SoftMin.onClick.AddListener(SetSoftMin);
        SoftMax.onClick.AddListener(SetSoftMax);
        HardMin.onClick.AddListener(SetHardMin);
        HardMax.onClick.AddListener(SetHardMax);
        ResetMin.onClick.AddListener(SetResetMin);
        ResetMax.onClick.AddListener(SetResetMax);


        // The sliders get their values before the listeners below are attached, so these
        // assignments do not write back into the camera.
        SZoomMin.Slider.value = _isometricCamera.ZoomSoftLimit.x;
        SZoomMax.Slider.value = _isometricCamera.ZoomSoftLimit.y;
        HZoomMin.Slider.value = _isometricCamera.ZoomLimit.x;
        HZoomMax.Slider.value = _isometricCamera.ZoomLimit.y;

        // Each listener writes its slider into the x (minimum) or y (maximum) component of a soft
        // or hard zoom limit.
        SZoomMin.AddListener(v => { _isometricCamera.ZoomSoftLimit.x = v; });
        SZoomMax.AddListener(v => { _isometricCamera.ZoomSoftLimit.y = v; });
        HZoomMin.AddListener(v => { _isometricCamera.ZoomLimit.x = v; });
        HZoomMax.AddListener(v => { _isometricCamera.ZoomLimit.y = v; });

        // A larger orthographic size shows more of the world, which makes the corners easier to
        // place. OnDestroy sets the size back to 4.
        _isometricCamera.Camera.orthographicSize = 24;
        _sceneResourceHolder.Hud.GetComponent<CanvasGroup>().alpha = 0;

        // Close destroys the popup object directly, which triggers OnDestroy and restores the zoom
        // and the HUD.
        CloseButton.onClick.AddListener(() => { Destroy(gameObject); });
    }

    private void OnDestroy()
    {
        _isometricCamera.Camera.orthographicSize = 4;
        _sceneResourceHolder.Hud.GetComponent<CanvasGroup>().alpha = 1;
    }

    void Update()
    {
        TopLeft.text = CameraPointText(CameraPoint(_topLeftPoint));
        TopRight.text = CameraPointText(CameraPoint(_topRightPoint));
        BottomLeft.text = CameraPointText(CameraPoint(_bottomLeftPoint));
        BottomRight.text = CameraPointText(CameraPoint(_bottomRightPoint));
        CurrentZoom.text = "Zoom:" + _isometricCamera.Camera.orthographicSize;

        // HardMax sets _rightReady and HardMin sets _leftReady; the bounds are listed only once
        // both have been captured.
        if (_leftReady && _rightReady)
        {
            InfoText.text = "Settings'e girmeniz gereken degerler sunlardir:\n" +
                            $"WorldLowerBound.x:{_isometricCamera.WorldLowerBound.x.ToString("0.00")}\n" +
                            $"WorldLowerBound.z:{_isometricCamera.WorldLowerBound.z.ToString("0.00")}\n" +
                            $"WorldUpperBound.x:{_isometricCamera.WorldUpperBound.x.ToString("0.00")}\n" +
                            $"WorldUpperBound.z:{_isometricCamera.WorldUpperBound.z.ToString("0.00")}\n" +
                            "Ekran goruntusu almayi unutmayin.";
        }
        else if (_rightReady)
        {
            InfoText.text = "Sol alt noktayi belirleyiniz.";
        }
        else
        {
            InfoText.text = "Sag ust noktayi belirleyiniz.";
        }
    }

    private void SetSoftMin()
    {
        _isometricCamera.WorldSoftLowerBound = CameraPoint(_bottomLeftPoint);
    }

    private void SetSoftMax()
    {
        _isometricCamera.WorldSoftUpperBound = CameraPoint(_topRightPoint);
    }

    private void SetHardMin()
    {
        _isometricCamera.WorldLowerBound = CameraPoint(_bottomLeftPoint);
        // The soft bound sits one unit inside the hard bound on every axis, including y. For
        // example, a hard lower bound of (-10,0,-8) gives a soft lower bound of (-9,1,-7).
        _isometricCamera.WorldSoftLowerBound = _isometricCamera.WorldLowerBound + Vector3.one;

        _leftReady = true;
    }

    private void SetHardMax()
    {
        _isometricCamera.WorldUpperBound = CameraPoint(_topRightPoint);
        // Mirrors SetHardMin: a hard upper bound of (12,0,9) gives a soft upper bound of
        // (11,-1,8).
        _isometricCamera.WorldSoftUpperBound = _isometricCamera.WorldUpperBound - Vector3.one;

        _rightReady = true;
    }

    private void SetResetMax()
    {
        // Resets the hard and soft upper bounds to the same ±100 value on every axis. _rightReady
        // stays as it was.
        _isometricCamera.WorldUpperBound = Vector3.one * 100f;
        _isometricCamera.WorldSoftUpperBound = Vector3.one * 100f;
    }

    private void SetResetMin()
    {
        _isometricCamera.WorldLowerBound = Vector3.one * -100f;
        _isometricCamera.WorldSoftLowerBound = Vector3.one * -100f;
    }

    /// <summary>
    /// Converts a screen point to a world point, then to an isometric point. It then rotates that
    /// by 45° and halves it, with y flattened to 0. For example, an isometric point with x 4 and z
    /// 2 becomes (3,0,-1).
    /// </summary>
    private Vector3 CameraPoint(Vector3 point)
    {
        var wPoint = _isometricCamera.Camera.ScreenToWorldPoint(point);
        var isoPoint = IsometricCamera.WorldToIsometricPoint(wPoint);

        return new Vector3(isoPoint.x + isoPoint.z, 0, isoPoint.z - isoPoint.x) / 2;
    }

    private string CameraPointText(Vector3 point)
    {
        // H shows the x coordinate and V shows the z coordinate, with default float formatting.
        return string.Format("H: {0}\nV: {1}", point.x, point.z);
    }
}
