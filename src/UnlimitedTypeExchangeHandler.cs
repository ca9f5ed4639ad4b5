/*
 * Exchange handler for unlimited-type rewards: every exchange is accepted, processing activates
 * the unlimited type named by the exchange's SubType for its Value, and rollback ends that type.
 */
using com.calnero.managers.exchangeManager;
using Zenject;

public class UnlimitedTypeExchangeHandler : IExchangeHandler {
    [Inject]
    private UnlimitedTypeManager _unlimitedTypeManager;

    public ExchangeType Type => ExchangeType.UnlimitedType;
    
    public ExchangeResult CheckExchangeValidity(ExchangeData exchange, int reasonId, int reasonItemId = 0) {
        // Validity is not checked, and the reason id goes into the result as a string.
        return new ExchangeResult(true, exchange, reasonId.ToString());
    }

    public bool IsReady() {
        return _unlimitedTypeManager.IsReady();
    }

    public bool OnProcessExchange(ExchangeData exchange, int reasonId, int reasonItemId = 0) {
        return _unlimitedTypeManager.Activate((UnlimitedType)exchange.SubType, exchange.Value, reasonId, reasonItemId);
    }

    public bool OnRollbackExchange(ExchangeData exchange, int reasonId, int reasonItemId = 0) {
        return _unlimitedTypeManager.End((UnlimitedType)exchange.SubType);
    }
}
