/*
 * Holds a helper that resets special-offer data. Callback fetches the stored SpecialOffers data,
 * clears its offer history, sets ActiveOfferId to 0 and writes the object back under the same key.
 */
using com.calnero.managers.cheatManager;
using FluxCore;
using FluxCore.DataGenerator;
using UnityEngine;
using Zenject;

public class CheatSpecialOffer : BaseCheat
{
    [Inject] private DataManager _dataManager;
    [Inject] private FluxPaymentManager _fluxPaymentManager;
    [Inject] private SpecialOfferManager _specialOfferManager;

    public override void ApplyCheat()
    {
    }

    private int? _lastOfferTime = null;
    private int? _lastPaymentTime = null;

    private void Callback()
    {
        var specialOffersData = _dataManager.GetData<FluxSpecialOffersData>("SpecialOffers");
        specialOffersData.SpecialOfferHistory.Clear();
        specialOffersData.ActiveOfferId = 0;

        _dataManager.SetData("SpecialOffers", specialOffersData);
    }
}
