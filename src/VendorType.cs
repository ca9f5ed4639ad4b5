/// <summary>
/// A sign-in vendor. Values at or below VendorNotSpecified mean no vendor; Facebook has three
/// spellings of one value.
/// </summary>
public enum VendorType
{
    UnknownVendor = -1,
    VendorNotSpecified = 0,
    Facebook = 1,
    Vendor_Facebook = Facebook,
    FACEBOOK = Facebook,
    An_Game_Connector = 2
}
