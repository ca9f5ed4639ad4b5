using Core.Model;

namespace FluxCore
{
    /// <summary>
    /// Fired when a package was paid for and its rewards given.
    /// </summary>
    public class PaymentSuccessSignal
    {
        public Package Package;
        public string OrderId;

        public PaymentSuccessSignal(Package package, string orderId)
        {
            Package = package;
            OrderId = orderId;
        }
    }
}
