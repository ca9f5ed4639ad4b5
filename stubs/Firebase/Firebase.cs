// Stand-in for the Firebase Unity SDK (Firebase app and Firebase.Analytics). No Firebase service is
// reached: the dependency check answers that the (stand-in) SDK is available, and analytics calls
// are written to the console log.
using System;
using System.Threading.Tasks;

namespace Firebase
{
    public enum DependencyStatus
    {
        Available,
        UnavailableDisabled,
        UnavailableInvalid,
        UnavailableMissing,
        UnavailablePermission,
        UnavailableUpdating,
        UnavailableUpdaterequired,
        UnavailableOther
    }

    public sealed class FirebaseApp
    {
        /// <summary>Completes at once with Available: the stand-in needs nothing installed.</summary>
        public static Task<DependencyStatus> CheckAndFixDependenciesAsync()
        {
            return Task.FromResult(DependencyStatus.Available);
        }
    }
}

namespace Firebase.Analytics
{
    public static class FirebaseAnalytics
    {
        public static bool AnalyticsCollectionEnabled { get; private set; }

        public static void SetAnalyticsCollectionEnabled(bool enabled)
        {
            AnalyticsCollectionEnabled = enabled;
            Console.WriteLine("[Firebase.Analytics] collection enabled: " + enabled);
        }
    }
}
