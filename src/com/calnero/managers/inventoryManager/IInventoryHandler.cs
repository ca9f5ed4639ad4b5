using com.calnero.managers.exchangeManager;

namespace com.calnero.managers.inventoryManager
{
    /// <summary>
    /// Rules of one stored ExchangeType for InventoryManager: whether a change is allowed against
    /// the held amount, the amount it leaves (Clamp), and the diff-log kind of a subtype.
    /// </summary>
    public interface IInventoryHandler
    {
        ExchangeType Type { get; }

        bool IsValid(int amount, ExchangeData exchange, int reasonId, int reasonItemId);

        int Clamp(int amount, ExchangeData exchange, int reasonId, int reasonItemId);

        int GetDiffType(int subType);

        void OnProcessed(int amount, ExchangeData exchange, int reasonId, int reasonItemId);
    }
}
