/*
 * Shows one friend row with avatar, name and level, and reports checkbox changes through OnSelect
 * together with the friend stored by SetData.
 */
using System;
using FluxCore.Social;
using UnityEngine;
using UnityEngine.UI;

public class LifeRequestFriendItem : MonoBehaviour
{
    [SerializeField] protected SocialFriendAvatar Avatar;
    [SerializeField] protected SocialFriendNameLabel FriendNameLabel;
    [SerializeField] protected com.calnero.localization.ui.LocalizedLabelUI FriendLevel;
    [SerializeField] protected Toggle CheckMark;

    public event Action<FriendInfo, bool> OnSelect;

    FriendInfo _friendInfo;
    protected void Start()
    {
        // The listener is added in Start, so toggle changes made before Start don't raise
        // OnSelect.
        CheckMark.onValueChanged.AddListener(OnToggleChanged);
    }
    void OnToggleChanged(bool isSelected)
    {
        if (OnSelect != null)
        {
            OnSelect(_friendInfo,isSelected);
        }
    }
    public void SetState(bool isSelected)
    {
        // Setting isOn fires the toggle's onValueChanged when the value changes, so OnSelect is
        // raised here too once Start has run.
        CheckMark.isOn = isSelected;
    }

    public bool IsSelected()
    {
        return CheckMark.isOn;
    }

    public FriendInfo GetFriendInfo()
    {
        return _friendInfo;
    }
    public void SetData(FriendInfo friendInfo)
    {
        _friendInfo = friendInfo;
        FriendNameLabel.SetData(_friendInfo);
	    // The level label gets a two-item replacement list: the string Level followed by the
	    // friend's level as text.
	    FriendLevel.SetReplacementList(new []{"Level", _friendInfo.CommonData.Level.ToString()});
        Avatar.SetData(_friendInfo);
    }
}
