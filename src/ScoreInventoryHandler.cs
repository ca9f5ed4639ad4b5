/*
 * Applies SCORE changes to the inventory. IsValid rejects changes that would go below zero, and
 * Clamp caps LIFE at LifeManager.MaxLife while leaving other score kinds unbounded above.
 * GetDiffType maps score subtypes to other ids. The extension lets callers read a score with a
 * ScoreType value.
 */
using com.calnero.managers.exchangeManager;
using com.calnero.managers.inventoryManager;
using UnityEngine;

class ScoreInventoryHandler : IInventoryHandler
{
    public ExchangeType Type
    {
        get { return ExchangeType.SCORE; }
    }

    public bool IsValid(int amount, ExchangeData exchange, int reasonId, int reasonItemId)
    {
        // With a current value of 1 and a change of -2, the sum is -1 and the change is rejected.
        if (amount + exchange.Value < 0)
        {
            return false;
        }
        return true;
    }

    public int Clamp(int amount, ExchangeData exchange, int reasonId, int reasonItemId)
    {
        var result = 0;
        switch ((ScoreType)exchange.SubType)
        {
            case ScoreType.LIFE:
                // Life is capped at LifeManager.MaxLife (5); 4 + 3 stores 5.
                result = Mathf.Clamp(amount + exchange.Value, 0, LifeManager.MaxLife);
                break;
            // Every other score subtype gets the raw sum.
            default:
                result = amount + exchange.Value;
                break;
        }
        return result;
    }

    public int GetDiffType(int subType)
    {
        // 1 maps to 1, 2 and 3 swap, 4 and 5 map to 6 and 7, and anything else returns 0.
        switch (subType)
        {
            case 1:
                return 1;
            case 2:
                return 3;
            case 3:
                return 2;
            case 4:
                return 6;
            case 5:
                return 7;
            default:
                return 0;
        }
    }

    public void OnProcessed(int amount, ExchangeData exchange, int reasonId, int reasonItemId)
    {
    }
}

public static class InventoryManagerScoreExtension
{
    public static int GetValue(this InventoryManager im, ExchangeType type, ScoreType subType)
    {
        return im.GetValue(type, (int)subType);
    }
}
