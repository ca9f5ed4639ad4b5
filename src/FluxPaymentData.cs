using System;
using System.Collections.Generic;
using FluxPayment;

/// <summary>
/// Saved section "Payment": the total paid, the time of the last payment (server seconds), orders still waiting, and how often each package was bought.
/// </summary>
[Serializable]
public class FluxPaymentData : SerializableData
{
    public int TotalPayment;
    public int LastPaymentTime;
    public Dictionary<string, FluxPaymentWaitingOrderData> PaymentWaitingOrders = new Dictionary<string, FluxPaymentWaitingOrderData>();
    public Dictionary<string, int> PackageBuyCounts = new Dictionary<string, int>();
}
