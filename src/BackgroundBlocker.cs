/*
 * Full-screen image behind popups that passes pointer presses on to PopupManager and switches
 * between a dimmed visible state and a hidden state.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class BackgroundBlocker : MonoBehaviour, IPointerDownHandler
{
    [SerializeField] private Image Blocker;

    /// <summary>
    /// 140 out of 255, which is about 0.55 opacity for the dimmed state.
    /// </summary>
    private const float DefaultBlockerAlpha = 140f / 255f;
    private PopupManager _popupManager;

    /// <summary>
    /// Must run before any press arrives, because OnPointerDown calls the manager stored here.
    /// </summary>
    public void Init(PopupManager popupManager)
    {
        _popupManager = popupManager;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        _popupManager.OnPointerDownToBlocker(eventData);
    }

    public void SetVisible()
    {
        Blocker.color = new Color(Blocker.color.r, Blocker.color.g, Blocker.color.b, DefaultBlockerAlpha);
        Blocker.enabled = true;
    }

    public void SetInvisible()
    {
        Blocker.color = new Color(Blocker.color.r, Blocker.color.g, Blocker.color.b, 0);
        Blocker.enabled = false;
    }
}
