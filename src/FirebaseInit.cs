/*
 * Checks and repairs Firebase dependencies on Start and, once they are available, enables
 * analytics collection and raises the static IsReady flag; otherwise it logs the status as an
 * error.
 */
using FluxCore;
using UnityEngine;
using Firebase;
using Firebase.Analytics;

public class FirebaseInit : MonoBehaviour
{
    protected void Start()
    {
        Firebase.FirebaseApp.CheckAndFixDependenciesAsync().ContinueWith(task => {
            var dependencyStatus = task.Result;
            if (dependencyStatus == Firebase.DependencyStatus.Available) {
                IsReady = true;
                Firebase.Analytics.FirebaseAnalytics.SetAnalyticsCollectionEnabled(true);
            } else {
                LogManager.sendLogErrorEvent("Could not resolve all Firebase dependencies: " + dependencyStatus, tags: LogPriority.P4);
            }
        });
    }

    /// <summary>
    /// Stays false when dependencies fail.
    /// </summary>
    public static bool IsReady { get; private set; }
}
