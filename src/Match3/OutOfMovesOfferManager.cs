/*
 * Serves the offers shown when a level runs out of moves and carries out their purchase. The offer
 * collection is read during asset preload, after which the manager reports ready. GetOfferInfo
 * picks an offer by its order among those the player's level unlocks. PurchaseOffer checks the
 * coin balance and schedules a delayed payout that deducts coins, grants moves and power-ups, and
 * resumes the level.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using com.calnero.managers;
using com.calnero.managers.exchangeManager;
using com.calnero.managers.inventoryManager;
using FluxCore;
using UnityEngine;
using Zenject;

namespace Match3
{
	public sealed class OutOfMovesOfferManager : ZenjectBaseManager<OutOfMovesOfferManager>
	{
		[Inject]
		private InventoryManager _inventoryManager;
		[Inject]
		private FluxManager _fluxManager;
		[Inject]
		MockScoreManager _mockScoreManager;

		/// <summary>
		/// Filled by the ReadCollection callback in PreloadAssets; GetOfferInfo needs it to be set.
		/// </summary>
		private OutOfMovesOfferCollection offers;
		private const string collectionPath = "OutOfMovesOffers";

		protected override IEnumerator PreloadAssets()
        {
            ReadCollection<OutOfMovesOfferCollection>(collectionPath, (collection) =>
            {
                offers = collection;
            });

            yield return WaitForAssets();
        }

        protected override IEnumerator InitializeManager()
        {
            SetManagerReady();
            yield break;
        }

		/// <summary>
		/// Offers whose minLevel exceeds the current level are dropped first. If no offer has an
		/// order equal to offerIndex, the one with the highest order is used: with orders 1, 2, 3
		/// and offerIndex 5, offer 3 is returned. When no offer is eligible at all, Last() throws
		/// InvalidOperationException.
		/// </summary>
		public OutOfMovesOfferInfo GetOfferInfo(int offerIndex)
		{
			string currentTestGroup = _fluxManager.getTestGroup();

			List<OutOfMovesOfferInfo> eligibleOffers = offers.OutOfMovesOffers.FindAll(o => o.minLevel <= _mockScoreManager.GetLevel());

			List<OutOfMovesOfferInfo> eligibleOffersForUser = new List<OutOfMovesOfferInfo>();

			foreach(OutOfMovesOfferInfo o in eligibleOffers)
			{
				if(currentTestGroup == "A" && o.testGroupA)
				{
					eligibleOffersForUser.Add(o);
				}
				else if(currentTestGroup == "B" && o.testGroupB)
				{
                    eligibleOffersForUser.Add(o);
				}
				else if(currentTestGroup == "C" && o.testGroupC)
				{
					eligibleOffersForUser.Add(o);
				}
				else
				{
					eligibleOffersForUser.Add(o);
				}
			}

			OutOfMovesOfferInfo currentOffer = eligibleOffersForUser.Find(o => o.order == offerIndex);

			if(currentOffer == null)
			{
				eligibleOffersForUser.Sort((o1, o2) => o1.order.CompareTo(o2.order));
				currentOffer = eligibleOffersForUser.Last();
			}

			return currentOffer;
		}

		/// <summary>
		/// Only the balance is checked here. True means the purchase was scheduled, and the coins
		/// are taken 0.6 seconds later in WaitAndCompletePurchase.
		/// </summary>
		public bool PurchaseOffer(OutOfMovesOfferInfo offerInfo)
		{
			if(_inventoryManager.GetValue(ExchangeType.Resource, ScoreType.Coin) >= offerInfo.coinPrice)
			{
				StartCoroutine(WaitAndCompletePurchase(offerInfo));
				return true;
			}
			else
			{
				return false;
			}
		}

		private IEnumerator WaitAndCompletePurchase(OutOfMovesOfferInfo offerInfo)
		{
			yield return new WaitForSeconds(0.6f);
			// The coin price is deducted by processing a negative amount.
			_inventoryManager.Process(new ExchangeData(ExchangeType.Resource, 1, -offerInfo.coinPrice), 100009, offerInfo.id, MetricsManager.Instance.GenerateLogExtras());

			List<DropType> powerUps = new List<DropType>();

			for(int i = 0; i < offerInfo.planeAmount; i++)
			{
				powerUps.Add(DropType.Plane);
			}
			
			for(int i = 0; i < offerInfo.bombAmount; i++)
			{
				powerUps.Add(DropType.Bomb);
			}
			
			for(int i = 0; i < offerInfo.rainbowAmount; i++)
			{
				powerUps.Add(DropType.Rainbow);
			}
			
			for(int i = 0; i < offerInfo.fireworkAmount; i++)
			{
				// Random.Range with ints excludes its upper bound, so each firework is horizontal
				// or vertical with even odds.
				if(Random.Range(0, 2) == 0)
				{
					powerUps.Add(DropType.FireworkHorizontal);
				}
				else
				{
					powerUps.Add(DropType.FireworkVertical);
				}
			}
			
			// Moves are added and power-ups are placed before ContinueLevel resumes play.
			LimitManager.Instance.AddMove(offerInfo.moveAmount);
			MetricsManager.Instance.RecordExtraMoveBuy();

			LimitManager.Instance.moveLimitView.Shake();
			
			BoosterManager.Instance.CreatePowerUps(powerUps.ToArray());

			StateManager.Instance.ContinueLevel();

			HintManager.Instance.Reset();
			PlayerControlManager.Instance.CancelSelection();
		}
	}
}
