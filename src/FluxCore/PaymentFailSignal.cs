using Core.Model;

namespace FluxCore
{
    /// <summary>
    /// Fired when buying a package failed (not paid), with the store's reason.
    /// </summary>
    public class PaymentFailSignal
    {
        public Package Package;
        public string Error;

        public PaymentFailSignal(Package package, string error)
        {
            Package = package;
            Error = error;
        }
    }
}
