// Stand-in for the Fabric SDK (Fabric.Crashlytics and Fabric.Answers). There is no Fabric service:
// breadcrumbs, keys, purchases and custom events are written to the console (not through
// UnityEngine.Debug, whose log messages the game forwards back here).
using System;
using System.Collections.Generic;
using System.Linq;

namespace Fabric.Crashlytics
{
    public static class Crashlytics
    {
        public static void Log(string message)
        {
            Console.WriteLine("[Crashlytics] " + message);
        }

        public static void SetKeyValue(string key, string value)
        {
            Console.WriteLine("[Crashlytics] key " + key + " = " + value);
        }

        /// <summary>Forces a crash, as the SDK's test crash does: throws out of the caller.</summary>
        public static void Crash()
        {
            Console.WriteLine("[Crashlytics] forced crash");
            throw new InvalidOperationException("Crashlytics.Crash: forced crash");
        }
    }
}

namespace Fabric.Answers
{
    public static class Answers
    {
        public static void LogPurchase(decimal? price = null, string currency = null, bool? success = null,
            string itemName = null, string itemType = null, string itemId = null,
            Dictionary<string, object> customAttributes = null)
        {
            Console.WriteLine("[Answers] purchase " + itemId + " " + price + " " + currency + " success=" + success
                + " type=" + itemType + " name=" + itemName + Format(customAttributes));
        }

        public static void LogCustom(string eventName, Dictionary<string, object> customAttributes = null)
        {
            Console.WriteLine("[Answers] " + eventName + Format(customAttributes));
        }

        private static string Format(Dictionary<string, object> attributes)
        {
            if (attributes == null || attributes.Count == 0)
            {
                return "";
            }
            return " {" + string.Join(", ", attributes.Select(pair => pair.Key + "=" + pair.Value)) + "}";
        }
    }
}
