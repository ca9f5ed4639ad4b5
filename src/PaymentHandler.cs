using System.Collections.Generic;
using com.calnero.managers.exchangeManager;
using com.calnero.managers.inventoryManager;
using Core.Model;
using FluxCore;
using Zenject;

/// <summary>
/// Turns shop packages into the game's exchanges and gives a paid package's contents to the
/// player's inventory.
/// </summary>
public class PaymentHandler : IPaymentHandler
{
    /// <summary>
    /// Reason id under which purchased contents are logged and added to the inventory.
    /// </summary>
    public const int PaymentRewardLogId = 200010;

    [Inject] private InventoryManager _inventoryManager;

    /// <summary>
    /// The package's items as exchanges (type, sub type, amount); false when it has none.
    /// </summary>
    public static bool PackageToExchange(Package package, out List<ExchangeData> exchanges)
    {
        exchanges = new List<ExchangeData>();
        if (package == null || package.items == null)
        {
            return false;
        }
        foreach (var item in package.items)
        {
            if (item.amount > 0)
            {
                exchanges.Add(new ExchangeData((ExchangeType) item.type, item.subType, item.amount));
            }
        }
        return exchanges.Count > 0;
    }

    public bool GiveRewards(Package package, string orderId)
    {
        List<ExchangeData> exchanges;
        if (!PackageToExchange(package, out exchanges))
        {
            LogManager.sendLogErrorEvent("Paid package has nothing to give: " + package.referenceId + " order " + orderId, LogPriority.Critical, "PaymentHandler", "GiveRewards");
            return false;
        }
        foreach (var exchange in exchanges)
        {
            _inventoryManager.Process(exchange, PaymentRewardLogId, package.id, null);
        }
        return true;
    }
}
