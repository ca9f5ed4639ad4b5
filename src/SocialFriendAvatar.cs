/*
 * Shows a friend's picture in an Image. SetData only stores the friend, so the picture is drawn at
 * Start or when a Facebook vendor is added; the component stays subscribed to the FriendManager
 * from Start until OnDestroy. Each refresh uses a cached Picture, or else starts a coroutine that
 * loads it and then calls SetAvatar.
 */
using FluxCore.Social;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class SocialFriendAvatar : MonoBehaviour, IFriendVendorSubscriber
{
    [Inject] private FluxCore.Social.FriendManager _friendManager;

    [SerializeField] protected Image Avatar;

    private FriendInfo _friendInfo;

    protected void Start()
    {
        RefreshAvatar();
        Subscribe();
    }

    protected void OnDestroy()
    {
        CancelSubscription();
    }

    /// <summary>
    /// Does not redraw; the new friend shows at Start or on the next Facebook vendor event.
    /// </summary>
    public void SetData(FriendInfo friendInfo)
    {
        _friendInfo = friendInfo;
    }

    public FriendInfo GetData()
    {
        return _friendInfo;
    }

    #region IFriendVendorSubscriber

    public void Subscribe()
    {
        _friendManager.AddDelegate(this);
    }

    public void CancelSubscription()
    {
        // If no manager was injected, removal is skipped.
        if (_friendManager != null)
        {
            _friendManager.RemoveDelegate(this);
        }
    }

    public void FriendVendorAdded(VendorType vendor)
    {
        if (vendor == VendorType.Vendor_Facebook)
        {
            RefreshAvatar();
        }
    }

    #endregion

    private void RefreshAvatar()
    {
        if (_friendInfo == null)
        {
            return;
        }

        if (_friendInfo.Picture != null)
        {
            SetAvatar();
        }
        else
        {
            // SetAvatar runs as the load callback and checks Picture again, because the load can
            // leave it null.
            StartCoroutine(_friendInfo.LoadFriendPicture(SetAvatar));
        }
    }

    private void SetAvatar()
    {
        if (_friendInfo.Picture != null)
        {
            // The rect is a fixed FacebookAvatarSize square from the origin, not the texture's
            // size, so the picture must be at least that large on both sides.
            Avatar.sprite = Sprite.Create(_friendInfo.Picture, new Rect(0, 0, Constants.FacebookAvatarSize, Constants.FacebookAvatarSize), Vector2.one / 2);
        }
    }
}
