namespace FluxCore.Social
{
    /// <summary>
    /// The framework's name for the vendors of the global VendorType enum: the same values, so
    /// FluxCore.Social.VendorType.Vendor_Facebook equals VendorType.Vendor_Facebook.
    /// </summary>
    public static class VendorType
    {
        public const global::VendorType UnknownVendor = global::VendorType.UnknownVendor;
        public const global::VendorType VendorNotSpecified = global::VendorType.VendorNotSpecified;
        public const global::VendorType Vendor_Facebook = global::VendorType.Vendor_Facebook;
        public const global::VendorType An_Game_Connector = global::VendorType.An_Game_Connector;
    }
}
