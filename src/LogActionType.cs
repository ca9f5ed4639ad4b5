/// <summary>
/// Reason ids of the booster actions that are logged and passed to the inventory: free ids in the
/// match-3 range (1000xx) next to the other booster reasons (100013 to 100015).
/// </summary>
public enum LogActionType
{
    InGameBoosterPurchased = 100010,
    LevelBoosterPurchased = 100011,
    BoosterClaimed = 100016
}
