using System;
using Newtonsoft.Json;
using UnityEngine;

namespace FluxCore.Social
{
    /// <summary>
    /// What a vendor (e.g. Facebook) tells about a player: the vendor, the player's id and name
    /// there, and the picture once loaded.
    /// </summary>
    [Serializable]
    public class FriendSocialData
    {
        public global::VendorType Vendor;
        public string VendorUserId;
        public string Name;
        [JsonIgnore] public Texture2D Picture;
    }
}
