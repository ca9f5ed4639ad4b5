using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;

namespace FluxCore.Social
{
    /// <summary>
    /// A friend (or the player): app uid, saved "Common" data (name, level) and what each sign-in
    /// vendor tells about them.
    /// </summary>
    [Serializable]
    public class FriendInfo
    {
        public string Id;
        public FluxCommonData CommonData;
        public List<FriendSocialData> SocialData = new List<FriendSocialData>();

        public FriendInfo()
        {
        }

        public FriendInfo(string id, FluxCommonData commonData, FriendSocialData socialData)
        {
            Id = id;
            CommonData = commonData ?? new FluxCommonData();
            if (socialData != null)
            {
                SocialData.Add(socialData);
            }
        }

        /// <summary>
        /// The first vendor picture that has been loaded, or null.
        /// </summary>
        [JsonIgnore]
        public Texture2D Picture
        {
            get
            {
                var withPicture = SocialData.FirstOrDefault(s => s.Picture != null);
                return withPicture != null ? withPicture.Picture : null;
            }
        }

        public FriendSocialData GetFriendSocialData(global::VendorType vendor)
        {
            return SocialData.FirstOrDefault(s => s.Vendor == vendor);
        }

        /// <summary>
        /// Waits a frame for a vendor picture to arrive and calls onLoaded once there is one.
        /// </summary>
        public IEnumerator LoadFriendPicture(Action onLoaded)
        {
            yield return null;
            if (Picture != null && onLoaded != null)
            {
                onLoaded();
            }
        }
    }
}
