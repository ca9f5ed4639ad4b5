using System;
using FluxServer;
using UnityEngine;

namespace FluxCore.Social
{
    /// <summary>
    /// Sign-in with one vendor (Facebook, Google). Signs in through the vendor's service (here a
    /// stand-in that always answers not signed in); remembers the vendor user id while signed in
    /// and whether the player logged out and must reconnect.
    /// </summary>
    public abstract class SocialApi
    {
        public event Action OnLoginSuccess;

        public abstract global::VendorType VendorType { get; }

        /// <summary>
        /// The vendor's id of the signed-in player; empty when not signed in.
        /// </summary>
        public string VendorUserId { get; protected set; } = string.Empty;

        public bool IsReady
        {
            get { return true; }
        }

        public bool IsActive
        {
            get { return !string.IsNullOrEmpty(VendorUserId); }
        }

        public bool isReconnectNeeded
        {
            get { return PlayerPrefs.GetInt(ReconnectKey, 0) == 1; }
            set
            {
                PlayerPrefs.SetInt(ReconnectKey, value ? 1 : 0);
                PlayerPrefs.Save();
            }
        }

        private string ReconnectKey
        {
            get { return "SocialApi." + VendorType + ".ReconnectNeeded"; }
        }

        public void Login(Action<ConnectionResult> result)
        {
            SocialSignIn.Login(VendorType.ToString(), vendorUserId =>
            {
                VendorUserId = vendorUserId;
                isReconnectNeeded = false;
                OnLoggedIn();
                if (OnLoginSuccess != null) OnLoginSuccess();
                if (result != null) result(ConnectionResult.Connected);
            }, error =>
            {
                if (result != null) result(ConnectionResult.ConnectFail);
            });
        }

        public void LogOut()
        {
            VendorUserId = string.Empty;
            OnLoggedOut();
        }

        protected virtual void OnLoggedIn()
        {
        }

        protected virtual void OnLoggedOut()
        {
        }
    }
}
