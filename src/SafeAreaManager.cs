using UnityEngine;

/// <summary>
/// Knows whether the screen has a notch (a safe area smaller than the screen) and can cover the
/// unsafe strips with black bars.
/// </summary>
public class SafeAreaManager : MonoBehaviour
{
    private const string BlackBarKey = "SafeArea.BlackBar";

    [SerializeField] private GameObject TopBlackBar;
    [SerializeField] private GameObject BottomBlackBar;

    public bool HasNotch
    {
        get
        {
            var safeArea = Screen.safeArea;
            return safeArea.width < Screen.width || safeArea.height < Screen.height;
        }
    }

    public bool HasBlackBar
    {
        get { return PlayerPrefs.GetInt(BlackBarKey, 0) == 1; }
    }

    private void Start()
    {
        ShowBars(HasNotch && HasBlackBar);
    }

    public void EnableBlackBars()
    {
        PlayerPrefs.SetInt(BlackBarKey, 1);
        PlayerPrefs.Save();
        ShowBars(true);
    }

    public void DisableBlackBars()
    {
        PlayerPrefs.SetInt(BlackBarKey, 0);
        PlayerPrefs.Save();
        ShowBars(false);
    }

    private void ShowBars(bool visible)
    {
        if (TopBlackBar != null) TopBlackBar.SetActive(visible);
        if (BottomBlackBar != null) BottomBlackBar.SetActive(visible);
    }
}
