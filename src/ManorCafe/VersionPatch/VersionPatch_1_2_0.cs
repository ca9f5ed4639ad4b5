/*
 * Runs two steps in order. The first adds area unlocks for completed quests to the saved "Unlock"
 * data, and the second copies payment state into the "Payment" data. Each step syncs and logs its
 * own data and then sets a flag through its callback. Success is invoked only when both flags are
 * set. A failing first step does not stop the second step from running.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using FluxCore.DataGenerator;
using FluxPayment;
using Zenject;

namespace ManorCafe.VersionPatch
{
    public class VersionPatch_1_2_0 : VersionPatchBase
    {
        private readonly Version _version;

        [Inject]
        private VersionUpdater _versionUpdater;


        private readonly Dictionary<string, int> _criticalQuests;

        public VersionPatch_1_2_0()
        {   
            _version = new Version("1.2.0");
            // Maps a quest key to the area number that its completion unlocks. Each area appears
            // twice here, so completing either quest of a pair is enough.
            _criticalQuests = new Dictionary<string, int> { 
                    {"29",1},   //credit card
                    {"40",1},   //first grass pot 
                    {"41", 2},  //bathroom
                    {"73", 2},  //kitchen
                    {"80", 3},  //montain climbers dad
                    {"155", 3},  //trees
                }; 

        }

        public override Version PatchVersion => _version;

        public override IEnumerator UpdateRoutine(Action success)
        {
            bool isUnlockSuccess = false;
            bool isPaymentSuccess = false;

            yield return this.UnlockAreaRoutine(() => { isUnlockSuccess = true; });
            

            yield return this.PaymentRoutine(() => { isPaymentSuccess = true; });

            if (isUnlockSuccess && isPaymentSuccess)
            {
                success.Invoke();
            }
        }

        private IEnumerator UnlockAreaRoutine(Action success)
        {
            try
            {
                var questData = _versionUpdater.GetData<FluxQuestsData>("Quests");
                var unlockData = _versionUpdater.GetData<FluxUnlockData>("Unlock");


                foreach (var questNarea in _criticalQuests)
                {
                    // The Contains check keeps an area from being listed twice, whether it was
                    // already unlocked or was added earlier in this loop by its paired quest.
                    if(questData.CompletedQuests.ContainsKey(questNarea.Key) && !unlockData.Area.Contains(questNarea.Value))
                    {
                        unlockData.Area.Add(questNarea.Value);
                    }
                }

               
                _versionUpdater.SyncData("Unlock", unlockData);

                LogManager.sendLogEvent("VersionUpdater.VersionPatch_1_2_0_UnlockArea success");
            }
            catch (Exception e)
            {
                
                LogManager.sendLogErrorEvent("VersionUpdater.VersionPatch_1_2_0_UnlockArea: " + e.Message);
                yield break;
            }
            

            success();
        }

        private IEnumerator PaymentRoutine(Action success)
        {
            try
            {
                var commonData = _versionUpdater.GetData<FluxCommonData>("Common");
                var paymentData = _versionUpdater.GetData<FluxPaymentData>("Payment");
                // Pending orders are read from a JSON file in persistent storage, keyed by an
                // integer, and copied into PaymentWaitingOrders under the key's string form.
                // Dictionary.Add throws if that key is already present, which ends this step
                // without calling success.
                var waitingOrders = JsonSupport.LoadFromPersistent<Dictionary<int, OrderInfo>>("XML/waitingOrders");
                paymentData.TotalPayment = commonData.TotalPayment;


                foreach (var order in waitingOrders)
                {
                    // The status enum is stored as its integer value, so Validating becomes 2.
                    var newStruct = new FluxPaymentWaitingOrderData(order.Value.orderId, (int)order.Value.status);
                    paymentData.PaymentWaitingOrders.Add(order.Key.ToString(), newStruct);
                }

                // Any positive total payment marks the "starter" package as bought once.
                var hasSpent = (paymentData.TotalPayment > 0);
               if (hasSpent)
               {
                    paymentData.PackageBuyCounts["starter"] = 1;                       
               }

                _versionUpdater.SyncData("Payment", paymentData);
                LogManager.sendLogEvent("VersionUpdater.VersionPatch_1_2_0_Payment success");
            }
            catch (Exception e)
            {
                LogManager.sendLogErrorEvent("VersionUpdater.VersionPatch_1_2_0_Payment: " + e.Message);
                yield break;
            }

            success();
        }

        /// <summary>
        /// Shape of each entry in the waitingOrders file. Only status and orderId are read.
        /// </summary>
        private struct OrderInfo
        {
            public OrderStatus status;
            public int orderId;
        }

        /// <summary>
        /// The explicit values fix the integers written into the waiting-order data.
        /// </summary>
        private enum OrderStatus
        {
            NotInitialized = 0,
            Started = 1,
            Validating = 2,
            Failed = 3,
            Success = 4,
        }
    }
}
