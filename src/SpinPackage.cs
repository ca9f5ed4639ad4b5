/*
 * Weighted reward package for the spin. It exposes Weight through IWeighted and counts as a
 * jackpot exactly when it holds five rewards.
 */
using System;
using System.Collections.Generic;
using Core.Model;
using UnityEngine;

[Serializable]
public class SpinPackage : IWeighted
{
    public string Name;
    public string Text;
    public int Weight;
    public int Order;
    public List<com.calnero.managers.exchangeManager.ExchangeData> Rewards;

    public override string ToString()
    {
        return Name;
    }

    public int GetWeight()
    {
        return Weight;
    }

    public bool IsJackpot()
    {
        return Rewards.Count == 5;
    }
}
