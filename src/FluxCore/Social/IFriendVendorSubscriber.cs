namespace FluxCore.Social
{
    /// <summary>
    /// Told by the FriendManager when friends' data of a vendor (e.g. Facebook) has been added.
    /// </summary>
    public interface IFriendVendorSubscriber : ISubscriber
    {
        void FriendVendorAdded(global::VendorType vendor);
    }
}
