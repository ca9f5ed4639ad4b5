/*
 * Holds one shared spinner panel behind the static Show and Hide. The first Show loads the prefab
 * from Resources under the canvas named MainCanvas, and later calls reuse it. While the panel is
 * enabled, a coroutine rotates the loader image in fixed steps.
 */
using System.Collections;
using UnityEngine;

public class LoadingPanel : MonoBehaviour
{
    private static GameObject Instance;
    private const string prefabPath = "Prefabs/MainUI/LoadingPanel";

    public const string DefaultCanvasName = "MainCanvas";
    private static Transform _defaultCanvas;

    [SerializeField]
    protected float TurnPerSecond;
    [SerializeField]
    protected int Step;
    [SerializeField]
    protected Transform LoaderImage;
    
    private void OnEnable()
    {
        // Each enable starts a new spin from angle zero, and deactivating the object stops its
        // coroutines.
        StartCoroutine(TurnImage());
    }

    private static Transform DefaultCanvas
    {
        get
        {
            if (_defaultCanvas == null)
            {
                // The canvas is looked up by name once, then cached in the static field.
                _defaultCanvas = GameObject.Find(DefaultCanvasName).transform;
            }

            return _defaultCanvas;
        }
    }

    IEnumerator TurnImage()
    {
        // Example: Step 8 and TurnPerSecond 4 turn the image 45 degrees clockwise every 0.25 s,
        // one full turn every 2 s.
        var angleStep = 360f / Step;
        var eulerAngle = Vector3.zero;
        LoaderImage.localEulerAngles = eulerAngle;
        var waitStep = new WaitForSeconds(1f / TurnPerSecond);
        while(true)
        {
            eulerAngle.z -= angleStep;
            LoaderImage.localEulerAngles = eulerAngle;
            yield return waitStep;
        }
    }

    public static void Show()
    {
        if (Instance == null)
        {
            Instance = Instantiate(Resources.Load<GameObject>(prefabPath), DefaultCanvas);
        }

        Instance.SetActive(true);
    }

    public static void Hide()
    {
        if (Instance != null)
        {
            Instance.SetActive(false);
        }
    }
}
