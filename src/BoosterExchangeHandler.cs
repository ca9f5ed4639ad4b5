/*
 * Adapts booster exchanges to the inventory manager. Readiness, processing and rollback are all
 * forwarded to InventoryManager. Validity is decided by the handler that InventoryManager returns
 * for the exchange's type, which is given the current inventory value for that type and subtype.
 */
using com.calnero.managers.exchangeManager;
using com.calnero.managers.inventoryManager;
using Zenject;

public class BoosterExchangeHandler : IExchangeHandler
{
    [Inject]
    private InventoryManager _inventoryManager;

    public ExchangeType Type
    {
        get { return ExchangeType.Booster; }
    }

    public bool IsReady()
    {
        return _inventoryManager.IsReady();
    }

    public bool OnProcessExchange(ExchangeData exchange, int reasonId, int reasonItemId = 0)
    {
        return _inventoryManager.Process(exchange, reasonId, reasonItemId);
    }

    public bool OnRollbackExchange(ExchangeData exchange, int reasonId, int reasonItemId = 0)
    {
        // Rollback makes the same Process call, with the same arguments, that OnProcessExchange
        // makes.
        return _inventoryManager.Process(exchange, reasonId, reasonItemId);
    }

    public ExchangeResult CheckExchangeValidity(ExchangeData exchange, int reasonId, int reasonItemId = 0)
    {
        var result = new ExchangeResult();
        var handler = _inventoryManager.GetHandler(exchange.Type);
        result.isValid = handler.IsValid(_inventoryManager.GetValue(exchange.Type, exchange.SubType), exchange, reasonId, reasonItemId);
        return result;
    }
}
