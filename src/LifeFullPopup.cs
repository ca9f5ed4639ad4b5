/*
 * A popup that closes itself through PopupManager.Hide on any pointer click.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class LifeFullPopup : BasePopup, IPointerClickHandler
{
    public LifeFullPopup()
    {
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        PopupManager.Hide<LifeFullPopup>();
    }
}
