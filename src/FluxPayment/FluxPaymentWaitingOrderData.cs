using System;

namespace FluxPayment
{
    /// <summary>
    /// An order that was started and not yet finished: its id and status.
    /// </summary>
    [Serializable]
    public class FluxPaymentWaitingOrderData
    {
        public int OrderId;
        public int Status;

        public FluxPaymentWaitingOrderData()
        {
        }

        public FluxPaymentWaitingOrderData(int orderId, int status)
        {
            OrderId = orderId;
            Status = status;
        }
    }
}
