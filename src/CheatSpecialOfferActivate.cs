/*
 * Cheat that activates the special offer with a chosen id, after first deactivating any offer that
 * is already active.
 */
using com.calnero.managers.cheatManager;
using Zenject;

public class CheatSpecialOfferActivate : BaseCheat
{
    [Inject]
    private SpecialOfferManager _specialOfferManager;

    public override void Prepare()
    {
        CheatArgumentHelper.SetIntArgument(this, "SpecialOfferId", 0);
    }

    public override void ApplyCheat()
    {
        // A null argument becomes id 0.
        int offerId = CheatArgumentHelper.GetIntArgument(this, "SpecialOfferId").GetValueOrDefault();

        // Deactivation happens before the lookup. An id with no matching offer, e.g. 7 when no
        // offer has Id 7, therefore leaves no offer active.
        if (_specialOfferManager.HaveActiveOffer())
        {
            _specialOfferManager.DeactivateActiveOffer();
        }

        var specialOffer = _specialOfferManager.SpecialOfferCollection.SpecialOffers.Find(offer => offer.Id == offerId);
        if (specialOffer == null)
        {
            return;
        }

        _specialOfferManager.ActivateSpecialOffer(specialOffer);
    }
}
