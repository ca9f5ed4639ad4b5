namespace FluxCore
{
    /// <summary>
    /// The store's price of a package: the amount and the text to show.
    /// </summary>
    public class PackageInfo
    {
        public decimal localizedPrice;
        public string localizedPriceString;
    }
}
