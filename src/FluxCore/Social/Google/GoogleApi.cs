namespace FluxCore.Social.Google
{
    /// <summary>
    /// Google (game connector) sign-in.
    /// </summary>
    public class GoogleApi : SocialApi
    {
        public override global::VendorType VendorType
        {
            get { return global::VendorType.An_Game_Connector; }
        }
    }
}
