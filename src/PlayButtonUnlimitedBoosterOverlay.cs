using UnityEngine;
using Zenject;

/// <summary>
/// Marks on the play button for the unlimited pre-level boosters (rainbow cookie, cheese, hamster)
/// that are running: one icon each.
/// </summary>
public class PlayButtonUnlimitedBoosterOverlay : MonoBehaviour
{
    [Inject] private UnlimitedTypeManager _unlimitedTypeManager;

    [SerializeField] private GameObject RainbowCookieIcon;
    [SerializeField] private GameObject CheeseIcon;
    [SerializeField] private GameObject HamsterIcon;

    public bool IsAnyActive()
    {
        return _unlimitedTypeManager.IsActive(UnlimitedType.FREE_RAINBOW_COOKIE) ||
               _unlimitedTypeManager.IsActive(UnlimitedType.FREE_CHEESE) ||
               _unlimitedTypeManager.IsActive(UnlimitedType.FREE_HAMSTER);
    }

    public void Init()
    {
        SetIcon(RainbowCookieIcon, UnlimitedType.FREE_RAINBOW_COOKIE);
        SetIcon(CheeseIcon, UnlimitedType.FREE_CHEESE);
        SetIcon(HamsterIcon, UnlimitedType.FREE_HAMSTER);
    }

    private void SetIcon(GameObject icon, UnlimitedType type)
    {
        if (icon != null)
        {
            icon.SetActive(_unlimitedTypeManager.IsActive(type));
        }
    }
}
