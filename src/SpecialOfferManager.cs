/*
 * Picks, activates and retires timed special offers, keeping the running offer in memory and
 * mirroring it into the saved "SpecialOffers" data. Startup loads the offer collection and links
 * each offer to its payment package. It then restores the active offer, rebuilding its timer from
 * the last shown time if the timer is missing, and subscribes to payment signals. Callers first
 * get a candidate from RequestNewSpecialOffer and pass it to ActivateSpecialOffer, which saves it
 * and starts a timer. The offer ends when the timer fires, which marks it rejected, or when its
 * package is bought, which empties the rejected list; both fire a SpecialOfferSignal.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Core.Model;
using FluxCore;
using FluxCore.Adaptors;
using FluxCore.DataGenerator;
using com.calnero.managers;
using com.calnero.managers.inventoryManager;
using UnityEngine;
using Zenject;

public sealed class SpecialOfferManager : ZenjectBaseManager<SpecialOfferManager>, ITimeRegister
{
    /// <summary>
    /// Key of the single timer entry the offer runs on. LoadData, activation, time left, purchase
    /// and CancelSubscription all look it up by this key on this gameObject.
    /// </summary>
    private const string TimeEntryKey = "SpecialOffer";

    [Inject] private LogManager _logManager;
    [Inject] private DataManager _dataManager;
    [Inject] private MockScoreManager _mockScoreManager;
    [Inject] private FluxPaymentManager _fluxPaymentManager;
    [Inject] private TimeManager _timeManager;
    [Inject] private InventoryManager _inventoryManager;
    [Inject] private UnlimitedTypeManager _unlimitedTypeManager;
    [Inject] private SignalBus _signalBus;

    public SpecialOfferCollection SpecialOfferCollection;
    /// <summary>
    /// The offer currently running, or null. LoadData and ActivateSpecialOffer set it; deactivation
    /// and purchase clear it. HaveActiveOffer reads only this field.
    /// </summary>
    private SpecialOffer _activeOffer;

    protected override bool CanInitialize()
    {
        // Initialization reads saved data, payment packages and timers, so it waits for all three
        // managers.
        return base.CanInitialize() && _dataManager.IsReady() && _fluxPaymentManager.IsReady() && _timeManager.IsReady();
    }

    protected override IEnumerator PreloadAssets()
    {
        ReadCollection<SpecialOfferCollection>("SpecialOffers", collection => { SpecialOfferCollection = collection; });

        yield return WaitForAssets();
    }

    protected override IEnumerator InitializeManager()
    {
        var packages = _fluxPaymentManager.GetPackages();
        foreach (var specialOffer in SpecialOfferCollection.SpecialOffers)
        {
            // An offer whose reference id matches no package gets the default value from Find, so
            // its PaymentPackage stays unset.
            specialOffer.PaymentPackage = packages.Find(p => p.referenceId == specialOffer.GetReferenceId());
        }

        // LoadData runs after the packages are linked and before SetManagerReady, so a restored
        // active offer already carries its package.
        LoadData();

        SetManagerReady();

        // Pairs with CancelSubscription, which Dispose calls to unsubscribe and freeze the offer
        // timer.
        Subscribe();

        yield break;
    }
    

    protected override void LoadData()
    {
        var fluxData = _dataManager.GetData<FluxSpecialOffersData>("SpecialOffers");
        if (fluxData == null)
        {
            LogManager.sendLogErrorEvent("Cannot get flux special offer data");
            return;
        }

        // ActiveOfferId 0 means no running offer; DeactivateActiveOffer and OnPaymentSuccess both
        // write 0.
        if (fluxData.ActiveOfferId > 0)
        {
            // An id that is not in the collection leaves _activeOffer null, so no offer is treated
            // as active.
            _activeOffer = SpecialOfferCollection.SpecialOffers.Find(offer => offer.Id == fluxData.ActiveOfferId);
            
            // If there is no time entry, create one (Flux data update)
            if (_activeOffer != null && _timeManager.getActiveEntryLog(gameObject, TimeEntryKey) == null && fluxData.SpecialOfferHistory.TryGetValue(_activeOffer.Id.ToString(), out FluxSpecialOfferData specialOfferData))
            {
                // The timer is rebuilt from the saved show time. For example, shown at second T
                // with Duration 3600, the entry runs from T to T+3600, so time spent while the app
                // was closed still counts.
                DateTime beginTime = specialOfferData.LastShownTime.SecondsToDateTime();
                DateTime endDate = beginTime.AddSeconds(_activeOffer.Duration);
                _timeManager.updateAndReboundTimeEntry(gameObject, TimeEntryKey, endDate, beginTime);

                LogManager.sendLogWarningEvent( //
                    "Fixing missing TimeEntry for special offer id " + _activeOffer.Id + " begin date " + beginTime.ToString("s") + " end date " + endDate.ToString("s")//
                    , tag: nameof(SpecialOfferManager), method: "LoadFluxData");
            }
        }
    }

    public override void Dispose()
    {
        base.Dispose();
        CancelSubscription();
    }

    public bool HaveActiveOffer()
    {
        return _activeOffer != null;
    }

    public SpecialOffer GetActiveSpecialOffer()
    {
        return _activeOffer;
    }

    /// <summary>
    /// Returns -1 when nothing is active. Otherwise it returns the timer's remaining seconds cast
    /// to int, which drops any fraction.
    /// </summary>
    public int GetActiveOfferTimeLeft()
    {
        if (!HaveActiveOffer())
        {
            return -1;
        }

        var timeEntry = _timeManager.getActiveEntry(gameObject, TimeEntryKey);

        return (int) timeEntry.GetSecondsToFinish();
    }

    /// <summary>
    /// Only chooses an offer and never saves or starts one. Returns the running offer if there is
    /// one, and null when the data is missing or no offer qualifies.
    /// </summary>
    public SpecialOffer RequestNewSpecialOffer()
    {
        if (HaveActiveOffer())
        {
            LogManager.sendLogErrorEvent("Special Offer is already activated, returning current");
            return _activeOffer;
        }

        var fluxData = _dataManager.GetData<FluxSpecialOffersData>("SpecialOffers");
        if (fluxData == null)
        {
            LogManager.sendLogErrorEvent("Cannot get flux special offer data");
            return null;
        }

        var level = _mockScoreManager.GetLevel();
        var coin = _inventoryManager.GetValue(ExchangeType.HARD_CURRENCY, 1);
        // The life value passed to the availability check is fixed at 5 while infinite life is
        // active; otherwise it is read from inventory.
        var life = _unlimitedTypeManager.IsActive(UnlimitedType.INFINITE_LIFE) ? 5 : _inventoryManager.GetValue(ExchangeType.HARD_CURRENCY, 3);

        var currentTime = (int) Timestamp.GetServerTimeInSeconds();
        // Seconds since the latest show of any offer, or null if none was ever shown. For example,
        // now 10000 and a latest LastShownTime of 9400 gives 600.
        int? lastOfferTimePassed = fluxData.SpecialOfferHistory.Count > 0 ? ( currentTime - fluxData.SpecialOfferHistory.Values.Max(specialOffer => specialOffer.LastShownTime)) : (int?) null;
        // Keyed by OfferId rather than by the string history key. ToDictionary throws if two
        // history entries share an OfferId.
        var lastShownTimes = fluxData.SpecialOfferHistory.Values.ToDictionary(so => so.OfferId, so => so.LastShownTime);
        var totalPayment = _fluxPaymentManager.GetTotalPayment();
        var lastPaymentTime = _fluxPaymentManager.GetLastPaymentTime();
        // Null when no payment time is recorded.
        int? lastPaymentTimePassed = lastPaymentTime.HasValue ? currentTime - lastPaymentTime.Value : (int?) null;

        var availableOffers = SpecialOfferCollection.SpecialOffers.Where(specialOffer =>
        {
            // An offer that was never shown passes null rather than 0.
            int? lastShownTimeSafe = lastShownTimes.TryGetValue(specialOffer.Id, out var lastShownTime) ? (int?) lastShownTime : null;
            return specialOffer.IsAvailable(currentTime, lastShownTimeSafe, lastOfferTimePassed, lastPaymentTimePassed, level, totalPayment, coin, life);
        }).ToList();

        if (availableOffers.Count == 0)
        {
            return null;
        }

        // Offers that previously timed out are dropped. If that removes all of them,
        // RejectedOffers is cleared and the full list is used. That clear is not written back with
        // SetData here.
        var rejectedFiltered = availableOffers.FindAll(offer => !fluxData.RejectedOffers.Contains(offer.Id));
        List<SpecialOffer> mostPrioritisedList;
        if (rejectedFiltered.Count == 0)
        {
            fluxData.RejectedOffers.Clear();
            mostPrioritisedList = availableOffers;
        }
        else
        {
            mostPrioritisedList = rejectedFiltered;
        }
        
        mostPrioritisedList = mostPrioritisedList.GetMostPrioritised();
        var selectedOffer = mostPrioritisedList.GetWeightedRandom();

        return selectedOffer;
    }

    /// <summary>
    /// Expects an offer from RequestNewSpecialOffer and does nothing if one is already active. It
    /// records the show time, adding a history entry on the first show, then saves, starts the
    /// timer and fires a started signal.
    /// </summary>
    public void ActivateSpecialOffer(SpecialOffer selectedOffer)
    {
        if (HaveActiveOffer())
        {
            LogManager.sendLogErrorEvent("Special Offer is already activated, returning current");
            return;
        }

        var fluxData = _dataManager.GetData<FluxSpecialOffersData>("SpecialOffers");
        if (fluxData == null)
        {
            LogManager.sendLogErrorEvent("Cannot get flux special offer data");
            return;
        }

        FluxSpecialOfferData specialOfferData;
        // History is keyed by the offer id as a string, e.g. id 7 is stored under "7".
        if (!fluxData.SpecialOfferHistory.TryGetValue(selectedOffer.Id.ToString(), out specialOfferData))
        {
            specialOfferData = new FluxSpecialOfferData {OfferId = selectedOffer.Id};
            fluxData.SpecialOfferHistory.Add(selectedOffer.Id.ToString(), specialOfferData);
        }

        fluxData.ActiveOfferId = selectedOffer.Id;
        specialOfferData.LastShownTime = (int)Timestamp.GetServerTimeInSeconds();
        _dataManager.SetData("SpecialOffers", fluxData);

        _activeOffer = selectedOffer;

        // Timer length is the offer's Duration counted from now. LoadData uses the same Duration
        // counted from LastShownTime when it rebuilds the timer.
        _timeManager.updateAndReboundTimeEntry(gameObject, TimeEntryKey, selectedOffer.Duration, false);

        _logManager.logAction(200150, selectedOffer.Id);
        _signalBus.Fire(new SpecialOfferSignal(selectedOffer, true));
    }
    
    /// <summary>
    /// Timer callback for the offer entry: an expired offer counts as rejected.
    /// </summary>
    public void onTimeFinish(string subscribeKey, int callTimes = 1)
    {
        DeactivateActiveOffer();
    }

    public void DeactivateActiveOffer()
    {
        // The field is cleared before the data is read, so even when the data is missing the
        // manager stops reporting an active offer.
        var deactivatedOffer = _activeOffer;
        _activeOffer = null;
        var fluxData = _dataManager.GetData<FluxSpecialOffersData>("SpecialOffers");
        if (fluxData == null)
        {
            LogManager.sendLogErrorEvent("Cannot get flux special offer data");
            return;
        }

        var saveRequired = false;
        // Saves only when something changed. A stale saved id alone is reset with no signal. A
        // live offer is also added to RejectedOffers, logged and announced as ended.
        if (fluxData.ActiveOfferId != 0)
        {
            fluxData.ActiveOfferId = 0;
            saveRequired = true;
        }

        if (deactivatedOffer != null)
        {
            saveRequired = true;
            fluxData.RejectedOffers.Add(deactivatedOffer.Id);
            _logManager.logAction(200151, deactivatedOffer.Id);
            _signalBus.Fire(new SpecialOfferSignal(deactivatedOffer, false));
        }

        if (saveRequired)
        {
            _dataManager.SetData("SpecialOffers", fluxData);
        }
    }

    public void Subscribe()
    {
        _signalBus.Subscribe<PaymentSuccessSignal>(OnPaymentSuccess);
        _timeManager.reboundAllUnboundedTimeEntries(gameObject);
    }
    
    /// <summary>
    /// Freezes the offer timer instead of deleting it, unlike a purchase, so Subscribe can rebind
    /// the entry later.
    /// </summary>
    public void CancelSubscription()
    {
        _signalBus.TryUnsubscribe<PaymentSuccessSignal>(OnPaymentSuccess);
        if (_timeManager != null)
        {
            var timeEntry = _timeManager.getActiveEntry(gameObject, TimeEntryKey);
            if (timeEntry != null)
            {
                _timeManager.unboundAndFreezeTimeEntry(timeEntry);
            }
        }
    }

    /// <summary>
    /// Ignores purchases of packages that belong to no offer. A bought offer is not marked
    /// rejected, and the rejected list is emptied so every available offer is eligible again.
    /// </summary>
    public void OnPaymentSuccess(PaymentSuccessSignal data)
    {
        var specialOffer = SpecialOfferCollection.SpecialOffers.Find(so => so.GetReferenceId() == data.Package.referenceId);
        if (specialOffer == null)
        {
            return;
        }

        var fluxData = _dataManager.GetData<FluxSpecialOffersData>("SpecialOffers");

        // Expects a history entry for this offer, which ActivateSpecialOffer creates on the first
        // show; the indexer throws if the key is absent.
        var specialOfferData = fluxData.SpecialOfferHistory[specialOffer.Id.ToString()];
        specialOfferData.LastBuyTime = (int) Timestamp.GetServerTimeInSeconds();
        specialOfferData.BuyCount++;

        // Active state is cleared even when a different offer, or none, was running.
        _activeOffer = null;
        fluxData.ActiveOfferId = 0;
        _timeManager.deleteTimeEntry(gameObject, TimeEntryKey);
        fluxData.RejectedOffers.Clear();
        _dataManager.SetData("SpecialOffers", fluxData);

        _logManager.logAction(200152, specialOffer.Id);
        _signalBus.Fire(new SpecialOfferSignal(specialOffer, false));
    }
}

/// <summary>
/// Broadcast with IsStarted true on activation, and false on expiry or purchase.
/// </summary>
public class SpecialOfferSignal
{
    public SpecialOffer SpecialOffer;
    public bool IsStarted;

    public SpecialOfferSignal(SpecialOffer specialOffer, bool isStarted)
    {
        SpecialOffer = specialOffer;
        IsStarted = isStarted;
    }
}
