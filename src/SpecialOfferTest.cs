/*
 * Debug helper. Inspector buttons request a new offer or print whether one is active, and every
 * SpecialOfferSignal is logged with its offer id and start flag. The subscription is made in Start
 * and removed in OnDestroy.
 */
using NaughtyAttributes;
using UnityEngine;
using Zenject;

public class SpecialOfferTest : MonoBehaviour
{
    [Inject] private SpecialOfferManager _specialOfferManager;
    [Inject] private SignalBus _signalBus;

    private void Start()
    {
        _signalBus.Subscribe<SpecialOfferSignal>(OnSpecialOfferSignal);
    }

    private void OnDestroy()
    {
        _signalBus.Unsubscribe<SpecialOfferSignal>(OnSpecialOfferSignal);
    }

    private void OnSpecialOfferSignal(SpecialOfferSignal specialOfferSignal)
    {
        Debug.LogFormat("[SpecialOffer] id: {0}, started  {1}", specialOfferSignal.SpecialOffer.Id,
            specialOfferSignal.IsStarted);
    }

    [Button("Request New")]
    private void RequestNewOffer()
    {
        // The returned offer is discarded and never activated, so this button only exercises
        // selection.
        _specialOfferManager.RequestNewSpecialOffer();
    }

    [Button("Is Active")]
    private void IsActive()
    {
        Debug.LogFormat("[SpecialOffer] active: {0}, id {1}", _specialOfferManager.HaveActiveOffer(), _specialOfferManager.HaveActiveOffer() ? _specialOfferManager.GetActiveSpecialOffer().Id : -1);
    }
}
