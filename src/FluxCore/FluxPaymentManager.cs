/*
 * Start loads the last saved catalogue, so prices and packages work offline, then refreshes it
 * from the server now and on each later connect. A purchase takes a fixed order: the store charges
 * first, the handler gives the rewards, then the Payment data is updated and synced, and only then
 * does the success signal go out. Purchase failures stop before any reward or data change.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Core.Model;
using FluxCore.Adaptors;
using FluxCore.DataGenerator;
using FluxServer;
using Newtonsoft.Json;
using UnityEngine;
using Zenject;

namespace FluxCore
{
    /// <summary>
    /// In-app purchases: the shop catalogue (from the backend, kept in the player's data folder for
    /// offline runs), prices, and buying through the store. A paid package's contents are given by
    /// the IPaymentHandler and recorded in the "Payment" data; every purchase ends with a
    /// PaymentSuccessSignal or a PaymentFailSignal.
    /// </summary>
    public class FluxPaymentManager : MonoBehaviour, IManager
    {
        private const string PackagesFile = "FluxData/packages";

        [Inject] private FluxManager _fluxManager;
        [Inject] private DataManager _dataManager;
        [Inject] private DiContainer _container;
        /// <summary>
        /// Optional, so without a bus no payment signals are fired at all.
        /// </summary>
        [InjectOptional] private SignalBus _signalBus;

        private List<Package> _packages;
        private IPaymentHandler _paymentHandler;

        public bool IsReady()
        {
            // True once Start has run, even when the saved catalogue was empty.
            return _packages != null;
        }

        public bool HasInAppPackageInfos
        {
            get { return _packages != null && _packages.Count > 0; }
        }

        public bool IsInAppPaymentDisabled
        {
            get
            {
                bool disabled;
                // A missing setting defaults to "False"; text that bool.TryParse rejects, such as
                // "yes", leaves payment enabled, as does a missing FluxManager.
                return _fluxManager != null && bool.TryParse(_fluxManager.getSettings("InAppPaymentDisabled", bool.FalseString), out disabled) && disabled;
            }
        }

        public bool IsInAppPaymentReady
        {
            get { return HasInAppPackageInfos && !IsInAppPaymentDisabled; }
        }

        private void Start()
        {
            // The saved catalogue comes first, so GetPackages works before or without any server
            // reply.
            _packages = JsonSupport.LoadFromPersistent<List<Package>>(PackagesFile) ?? new List<Package>();
            if (_fluxManager != null)
            {
                // The event covers each later reconnect; the IsConnected check covers a connection
                // made before Start, which would not fire it again.
                _fluxManager.OnFluxConnect += LoadCatalogue;
                if (_fluxManager.client.IsConnected)
                {
                    LoadCatalogue();
                }
            }
        }

        private void OnDestroy()
        {
            if (_fluxManager != null)
            {
                // Unsubscribed because the FluxManager outlives scene loads and would otherwise
                // call back into a destroyed component.
                _fluxManager.OnFluxConnect -= LoadCatalogue;
            }
        }

        private void LoadCatalogue()
        {
            _fluxManager.client.Send(server => server.GetPackages(), json =>
            {
                // An empty reply keeps the current catalogue rather than clearing it.
                if (string.IsNullOrEmpty(json))
                {
                    return;
                }
                _packages = JsonConvert.DeserializeObject<List<Package>>(json) ?? new List<Package>();
                JsonSupport.SaveToPersistent(PackagesFile, _packages);
            }, null);
        }

        /// <summary>
        /// The catalogue's packages, or those of one category.
        /// </summary>
        public List<Package> GetPackages(string category = null)
        {
            // A null category matches every package; the result is a new list, so callers cannot
            // change the stored catalogue.
            return (_packages ?? new List<Package>()).Where(p => category == null || p.category == category).ToList();
        }

        public PackageInfo GetProductInfo(Package package)
        {
            // Formatted with the invariant culture, e.g. price 4.5 and currency "USD" give "4.50
            // USD".
            return new PackageInfo
            {
                localizedPrice = package.price,
                localizedPriceString = package.price.ToString("0.00", CultureInfo.InvariantCulture) + " " + package.currency
            };
        }

        public int GetTotalPayment()
        {
            return _dataManager.GetData<FluxPaymentData>("Payment").TotalPayment;
        }

        /// <summary>
        /// Server seconds of the last payment; null when the player never paid.
        /// </summary>
        public int? GetLastPaymentTime()
        {
            int time = _dataManager.GetData<FluxPaymentData>("Payment").LastPaymentTime;
            // Zero or a negative time counts as never paid.
            return time > 0 ? time : (int?) null;
        }

        /// <summary>
        /// Buys the package through the store; unpaid, PaymentFailSignal is fired.
        /// </summary>
        public void BuyPackage(Package package)
        {
            string error = "In-app payment is not ready";
            // When not ready, the store is never called and the default error text is reported.
            string orderId = IsInAppPaymentReady ? FluxStore.Purchase(package.referenceId, out error) : null;
            if (orderId == null)
            {
                LogManager.sendLogWarningEvent("Payment failed: " + error, LogPriority.High, "FluxPaymentManager", "BuyPackage");
                if (_signalBus != null) _signalBus.Fire(new PaymentFailSignal(package, error));
                return;
            }
            if (_paymentHandler == null)
            {
                // Resolved at the first paid purchase, so the game's binding only needs to exist
                // by then.
                _paymentHandler = _container.Resolve<IPaymentHandler>();
            }
            _paymentHandler.GiveRewards(package, orderId);

            var payment = _dataManager.GetData<FluxPaymentData>("Payment");
            // Rounded up to whole units: 4.5 adds 5 and 0.99 adds 1.
            payment.TotalPayment += (int) Math.Ceiling(package.price);
            payment.LastPaymentTime = (int) Timestamp.GetServerTimeInSeconds();
            int count;
            // An unseen package starts at a count of 0; a null referenceId is counted under the
            // empty string.
            payment.PackageBuyCounts.TryGetValue(package.referenceId ?? string.Empty, out count);
            payment.PackageBuyCounts[package.referenceId ?? string.Empty] = count + 1;
            _dataManager.SetData("Payment", payment);
            _dataManager.SyncData(true);

            if (_signalBus != null) _signalBus.Fire(new PaymentSuccessSignal(package, orderId));
        }
    }
}
