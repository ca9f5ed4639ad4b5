// Stand-in for the AppsFlyer Unity SDK (install attribution). There is no AppsFlyer service here:
// initialising and starting the SDK only write to the log that nothing is tracked.
using UnityEngine;

namespace AppsFlyerSDK
{
    public static class AppsFlyer
    {
        public static void initSDK(string devKey, string appID)
        {
            Debug.Log("AppsFlyer: init for app \"" + appID + "\" (no attribution service here)");
        }

        public static void startSDK()
        {
            Debug.Log("AppsFlyer: started; nothing is tracked");
        }
    }
}
