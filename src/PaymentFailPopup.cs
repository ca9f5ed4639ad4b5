/*
 * Closes itself on any click it receives through IPointerClickHandler.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class PaymentFailPopup : BasePopup, IPointerClickHandler
{
	public void OnPointerClick(PointerEventData eventData)
	{
		PopupManager.Hide<PaymentFailPopup>();
	}
}
