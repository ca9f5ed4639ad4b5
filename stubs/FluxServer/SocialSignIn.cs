// Stand-in for Facebook and Google sign-in (used by FluxCore.Social.FacebookApi and GoogleApi).
// There is no sign-in service here: every login answers not signed in.
using System;

namespace FluxServer
{
    public static class SocialSignIn
    {
        public static bool IsSignedIn(string vendor)
        {
            return false;
        }

        /// <summary>Calls onFail: nobody can sign in here.</summary>
        public static void Login(string vendor, Action<string> onSuccess, Action<string> onFail)
        {
            UnityEngine.Debug.Log("[SocialSignIn] " + vendor + " sign-in asked: not signed in (no sign-in service here)");
            if (onFail != null)
            {
                onFail(vendor + ": not signed in");
            }
        }
    }
}
