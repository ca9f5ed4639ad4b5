/*
 * Fills one row of a ranked friend list. Init stores the friend and a self flag before Unity calls
 * Start, and Start then fills the row's labels and avatar from them.
 */
using FluxCore.Social;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TaskFriendItem : MonoBehaviour
{
	[SerializeField] private SocialFriendAvatar Avatar;
	[SerializeField] private SocialFriendNameLabel FriendNameLabel;
	[SerializeField] private com.calnero.localization.ui.LocalizedLabelUI FriendLevel;
	[SerializeField] private TextMeshProUGUI Rank;
	[SerializeField] private Image BackgroundImage;
	[SerializeField] private Image DividerImage;
	[SerializeField] private Image AvatarFrameImage;

	[SerializeField] private Color selfColorAdjustment;
	
	private FriendInfo _friendInfo;
	private bool _self;

	public void Init(FriendInfo friendInfo, bool self)
	{
		_friendInfo = friendInfo;
		_self = self;
	}

	private void Start()
	{
		// Only the current player's own row is tinted, with one shared color for all three images.
		if (_self)
		{
			BackgroundImage.color = selfColorAdjustment;
			DividerImage.color = selfColorAdjustment;
			AvatarFrameImage.color = selfColorAdjustment;
		}

		// The rank comes from the row's position under its parent, so the list order sets the
		// ranking: the first child shows "1".
		Rank.text = (transform.GetSiblingIndex() + 1).ToString();
		FriendNameLabel.SetData(_friendInfo);
		// The level label gets its text from a key and value pair rather than a formatted string.
		FriendLevel.SetReplacementList(new []{"Level", _friendInfo.CommonData.Level.ToString()});
		Avatar.SetData(_friendInfo);
	}
}
