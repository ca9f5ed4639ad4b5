using System;
using System.Collections.Generic;

/// <summary>
/// History of one special offer: when it was last shown and bought (server seconds) and how often it was bought.
/// </summary>
[Serializable]
public class FluxSpecialOfferData
{
    public int OfferId;
    public int LastShownTime;
    public int LastBuyTime;
    public int BuyCount;
}
