using System;
using System.Collections.Generic;

/// <summary>
/// Saved section "SpecialOffers": the running offer (0 for none), the history of each shown offer by id, and the rejected offers.
/// </summary>
[Serializable]
public class FluxSpecialOffersData : SerializableData
{
    public int ActiveOfferId;
    public Dictionary<string, FluxSpecialOfferData> SpecialOfferHistory = new Dictionary<string, FluxSpecialOfferData>();
    public List<int> RejectedOffers = new List<int>();
}
