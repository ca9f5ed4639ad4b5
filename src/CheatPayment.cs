/*
 * Edits the saved Payment record. Prepare loads it, fills TotalPayment and LastPaymentTime into
 * the form, and shows the last time as a date. ApplyCheat loads the record again, overwrites only
 * fields that hold a value, and saves it back under the same key.
 */
using FluxCore.DataGenerator;
using FluxCore.Adaptors;
using com.calnero.managers.cheatManager;
using Zenject;

public class CheatPayment : BaseCheat
{
    [Inject] private DataManager _dataManager;

    public override void ApplyCheat()
    {
        // The record is fetched again here instead of kept from Prepare, so a field left without a
        // value keeps the record's current amount.
        FluxPaymentData paymentData = _dataManager.GetData<FluxPaymentData>("Payment");

        int? totalPayment = CheatArgumentHelper.GetIntArgument(this, "TotalPayment");
        if (totalPayment.HasValue)
        {
            paymentData.TotalPayment = totalPayment.Value;
        }

        int? lastPaymentTime = CheatArgumentHelper.GetIntArgument(this, "LastPaymentTime");
        if (lastPaymentTime.HasValue)
        {
            paymentData.LastPaymentTime = lastPaymentTime.Value;
        }

        _dataManager.SetData("Payment", paymentData);
    }

    public override void Prepare()
    {
        FluxPaymentData paymentData = _dataManager.GetData<FluxPaymentData>("Payment");
        CheatArgumentHelper.SetIntArgument(this, "TotalPayment", paymentData.TotalPayment);
        CheatArgumentHelper.SetIntArgument(this, "LastPaymentTime", paymentData.LastPaymentTime);

        // A time of zero or below counts as no payment, so no date line appears; otherwise the
        // seconds become a DateTime shown in the RFC1123 "R" pattern.
        if(paymentData.LastPaymentTime > 0)
        {
            CheatArgumentHelper.SetInfo(this, "LastPaymentTime", TimeUtils.SecondsToDateTime(paymentData.LastPaymentTime).ToString("R"));
        }
    }
}
