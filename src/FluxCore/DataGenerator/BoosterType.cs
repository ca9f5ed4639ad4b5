namespace FluxCore.DataGenerator
{
    /// <summary>
    /// Booster sub-types of the saved data. max is the sub-type that the coin card and the
    /// unlimited life share (1), the rewards that SpecialOfferPopup's second large slot shows.
    /// </summary>
    public enum BoosterType
    {
        max = 1
    }
}
