using FluxCore;
using UnityEngine;
using Zenject;

/// <summary>
/// Tells the player when a purchase failed (the payment fail popup).
/// </summary>
public class PaymentListener : MonoBehaviour
{
    [Inject] private SignalBus _signalBus;
    [Inject] private PopupManager _popupManager;

    private void Start()
    {
        _signalBus.Subscribe<PaymentFailSignal>(OnPaymentFail);
    }

    private void OnDestroy()
    {
        _signalBus.TryUnsubscribe<PaymentFailSignal>(OnPaymentFail);
    }

    private void OnPaymentFail(PaymentFailSignal signal)
    {
        _popupManager.Show<PaymentFailPopup>();
    }
}
