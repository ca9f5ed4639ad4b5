/*
 * Defines a serializable special offer with targeting limits on level, coins, lives, payments,
 * dates and timing. Its priority and weight come straight from Priority and Probability.
 * IsAvailable reports whether every limit holds for the given player state.
 */
using Newtonsoft.Json;
using UnityEngine;
using System;
using Core.Model;

[Serializable]
public class SpecialOffer : IPrioritised, IWeighted
{
	public int Id;
	public string Name;
	public string Description;
	public int Priority;
	public int Probability;
	public int LevelMin;
	public int LevelMax;
	public int CoinMin;
	/// <summary>
	/// MaxValue leaves the coin check unbounded unless the data sets a limit.
	/// </summary>
	public int CoinMax = Int32.MaxValue;
	public int TotalPaymentMin;
	public int TotalPaymentMax;
	public int LastPaymentMin;
	public int LastPaymentMax;
	public int CycleTime;
	public int RealTimeSinceLastOffer;
	public int StartDate;
	public int EndDate;
	public string GoogleRefId;
	public string AppleRefId;
	public int Duration;
	public int OffAmount;
	public int LifeMax = Int32.MaxValue;


	/// <summary>
	/// The package is attached at runtime and is not serialized, and IsAvailable returns false
	/// until it is set.
	/// </summary>
	[NonSerialized, JsonIgnore]
	public Package PaymentPackage;


	public int GetPriority()
	{
		return Priority;
	}


	public int GetWeight()
	{
		return Probability;
	}


	public string GetReferenceId()
	{
		return GoogleRefId;
	}


	public bool IsAvailable(int now, int? lastShownTime, int? lastOfferTimePassed, int? lastPaymentTime, int level, int totalPayment, int coin, int life)
	{
		// A null lastShownTime makes the lifted sum null and the comparison false, so the cycle
		// check passes. Example: shown at 1000 with CycleTime 600 and now 1500 gives 1600 > 1500,
		// so the offer is unavailable. lastOfferTimePassed must be at least
		// RealTimeSinceLastOffer, and lastPaymentTime must lie within [LastPaymentMin,
		// LastPaymentMax].
		return PaymentPackage != null && StartDate <= now && now <= EndDate && !(lastShownTime + CycleTime > now) && (!lastOfferTimePassed.HasValue || (lastOfferTimePassed.HasValue && !(RealTimeSinceLastOffer > lastOfferTimePassed.Value))) && (!lastPaymentTime.HasValue || (lastPaymentTime.HasValue && !(LastPaymentMin > lastPaymentTime.Value) && (lastPaymentTime.HasValue && !(lastPaymentTime.Value > LastPaymentMax)))) && LevelMin <= level && level <= LevelMax && TotalPaymentMin <= totalPayment && totalPayment <= TotalPaymentMax && CoinMin <= coin && coin <= CoinMax && life <= LifeMax;
	}
}
