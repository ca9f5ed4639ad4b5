/*
 * Passes the end of the win animation on to SpinPopup, which then opens the matching reward popup.
 */
using UnityEngine;

public class SpinBulbs : MonoBehaviour
{
    [SerializeField]
    private SpinPopup SpinPopup;

    public void OnWinAnimationFinish()
    {
        SpinPopup.OnWinAnimationFinish();
    }
}
