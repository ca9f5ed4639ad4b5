// Stand-in for the app store's billing that FluxCore.FluxPaymentManager buys through. There is no
// store here: every purchase answers unpaid (fails). Only a test's own call may make it pay, by
// setting PaysForTests; nothing in the game or the start sets it.
using System;

namespace FluxServer
{
    public static class FluxStore
    {
        public static bool PaysForTests;

        private static int _nextOrder = 1;

        /// <summary>Buys a product; answers the order id, or null with the reason when unpaid.</summary>
        public static string Purchase(string productId, out string error)
        {
            if (!PaysForTests)
            {
                error = "unpaid: no store available";
                return null;
            }
            error = null;
            return "order." + (_nextOrder++) + "." + productId;
        }
    }
}
