namespace FluxCore.Social.Facebook
{
    /// <summary>
    /// Facebook sign-in; while signed in, selfSocialData tells the player's Facebook id.
    /// </summary>
    public class FacebookApi : SocialApi
    {
        public FriendSocialData selfSocialData { get; private set; }

        public override global::VendorType VendorType
        {
            get { return global::VendorType.Vendor_Facebook; }
        }

        protected override void OnLoggedIn()
        {
            selfSocialData = new FriendSocialData { Vendor = VendorType, VendorUserId = VendorUserId, Name = string.Empty };
        }

        protected override void OnLoggedOut()
        {
            selfSocialData = null;
        }
    }
}
