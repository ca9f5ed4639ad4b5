/*
 * Fills the "FriendName" placeholder of a localized label. Unlike the avatar, SetData updates the
 * text at once. Facebook vendor-added events update it again while the component is subscribed,
 * which lasts from Start to OnDestroy.
 */
using FluxCore.Social;
using com.calnero.localization.ui;
using UnityEngine;
using Zenject;

public class SocialFriendNameLabel : MonoBehaviour, IFriendVendorSubscriber
{
    [Inject] private FluxCore.Social.FriendManager _friendManager;

    [SerializeField] protected LocalizedLabelUI Label;

    private FriendInfo _friendInfo;

    protected void Start()
    {
        Subscribe();
    }

    protected void OnDestroy()
    {
        CancelSubscription();
    }

    /// <summary>
    /// Changes only the template key; the FriendName replacement set by UpdateName is a separate
    /// call.
    /// </summary>
    public void SetTranslationKey(string translationKey)
    {
        Label.SetLocalizationTextKey(translationKey);
    }

    public void SetData(FriendInfo friendInfo)
    {
        _friendInfo = friendInfo;
        UpdateName();
    }

    #region IFriendVendorSubscriber

    public void Subscribe()
    {
        _friendManager.AddDelegate(this);
    }

    public void CancelSubscription()
    {
        if (_friendManager != null)
        {
            _friendManager.RemoveDelegate(this);
        }
    }

    public void FriendVendorAdded(VendorType vendor)
    {
        if (vendor == VendorType.Vendor_Facebook)
        {
            UpdateName();
        }
    }

    #endregion

    private void UpdateName()
    {
        if (_friendInfo == null)
        {
            return;
        }

        FriendSocialData socialData = _friendInfo.GetFriendSocialData(VendorType.Vendor_Facebook);
        // A Facebook entry's name wins, and CommonData.Name is the fallback. With no Facebook data
        // the label uses the common name, and after Facebook is added and the event fires it
        // switches to the Facebook name.
        Label.SetReplacementList("FriendName", socialData == null ? _friendInfo.CommonData.Name : socialData.Name);
    }
}
