using System;
using System.Collections.Generic;
using com.calnero.managers.exchangeManager;

/// <summary>
/// A named set of rewards handed out together, e.g. a daily gift or a tournament prize.
/// </summary>
[Serializable]
public class RewardPack
{
    public string Id;
    public List<ExchangeData> Rewards = new List<ExchangeData>();
}
