using System.Collections.Generic;

namespace Core.Manager.Concrete
{
    /// <summary>
    /// A destination for the game's logs (e.g. the crash reporter): developer logs, purchases and
    /// player actions by id. Init runs before the first CustomLog.
    /// </summary>
    public interface ILogger
    {
        void Init();
        void CustomDevLog(DevLogEntry logEntry, bool isDebugModeEnabled);
        void PaymentLog(string transactionId, string productID, double price, string currencyCode, Dictionary<string, object> data = null);
        void CustomLog(int actionId, Dictionary<string, object> data = null);
    }
}
