/*
 * Exchange handler for the Coin type that hands all work to InventoryManager. Validity is judged
 * by the inventory handler for the exchange's type, against the current amount of that type and
 * subtype. Processing and rollback both pass the exchange unchanged to InventoryManager.Process.
 */
using com.calnero.managers.exchangeManager;
using com.calnero.managers.inventoryManager;
using Zenject;

public class ScoreExchangeHandler : IExchangeHandler {
    [Inject]
    private InventoryManager _inventoryManager;

    public ExchangeType Type => ExchangeType.Coin;

    public bool IsReady() {
        return _inventoryManager.IsReady();
    }

    public ExchangeResult CheckExchangeValidity(ExchangeData exchange, int reasonId, int reasonItemId = 0) {
        var result = new ExchangeResult();

        var inventoryHandler = _inventoryManager.GetHandler(exchange.Type);
        // The current stored amount is read first so the handler can compare it with the exchange.
        result.isValid = inventoryHandler.IsValid(_inventoryManager.GetValue(exchange.Type, exchange.SubType), exchange, reasonId, reasonItemId);

        return result;
    }

    public bool OnProcessExchange(ExchangeData exchange, int reasonId, int reasonItemId = 0) {
        return _inventoryManager.Process(exchange, reasonId, reasonItemId);
    }

    public bool OnRollbackExchange(ExchangeData exchange, int reasonId, int reasonItemId = 0) {
        return _inventoryManager.Process(exchange, reasonId, reasonItemId);
    }
}
