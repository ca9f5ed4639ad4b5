/*
 * Applies booster changes to the inventory. IsValid rejects any change that would leave a count
 * below zero, and Clamp caps the three listed booster kinds at 99 after the change. The extension
 * below lets callers read a booster count with a BoosterType instead of a raw int subtype.
 */
using com.calnero.managers.exchangeManager;
using com.calnero.managers.inventoryManager;
using Match3;
using UnityEngine;

class BoosterInventoryHandler : IInventoryHandler
{
    /// <summary>
    /// Upper bound used by Clamp for the three listed booster kinds; a count of 98 with a change of
    /// +5 stores 99.
    /// </summary>
    private int maxCount = 99;

    public ExchangeType Type
    {
        get { return ExchangeType.BOOSTER; }
    }

    public bool IsValid(int amount, ExchangeData exchange, int reasonId, int reasonItemId)
    {
        // amount is the current count: 2 with a change of -3 gives -1 and is rejected, while 3
        // with -3 reaches exactly zero and passes.
        if (amount + exchange.Value < 0)
        {
            return false;
        }
        return true;
    }

    public int Clamp(int amount, ExchangeData exchange, int reasonId, int reasonItemId)
    {
        var result = 0;
        switch ((BoosterType)exchange.SubType)
        {
            case BoosterType.BombAndFirework:
                result = Mathf.Clamp(amount + exchange.Value, 0, maxCount);
                break;
            case BoosterType.DoublePlanes:
                result = Mathf.Clamp(amount + exchange.Value, 0, maxCount);
                break;
            case BoosterType.Rainbow:
                result = Mathf.Clamp(amount + exchange.Value, 0, maxCount);
                break;
            // Any other subtype gets the raw sum, with no bound on either side.
            default:
                result = amount + exchange.Value;
                break;
        }
        return result;
    }

    public int GetDiffType(int subType)
    {
        return 5;
    }

    public void OnProcessed(int amount, ExchangeData exchange, int reasonId, int reasonItemId)
    {
    }
}

public static class InventoryManagerBoosterExtension
{
    /// <summary>
    /// Casts the enum to the int subtype key taken by InventoryManager.GetValue.
    /// </summary>
    public static int GetValue(this InventoryManager im, ExchangeType type, BoosterType subType)
    {
        return im.GetValue(type, (int)subType);
    }
}
