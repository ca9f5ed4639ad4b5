using System.Linq;
using com.calnero.managers.exchangeManager;
using com.calnero.managers.inventoryManager;
using Core.Model;
using FluxCore;
using FluxCore.DataGenerator;
using FluxServer;
using UnityEngine;
using Xunit;
using Zenject;

/// <summary>
/// The maker's framework at runtime: the game without its backend, and buying from the shop through
/// FluxPaymentManager against the store stand-in, which pays only when the test says so.
/// </summary>
public class FluxTests
{
    [Fact]
    public void WithNoBackendTheGameStartsOfflineAndKeepsItsData()
    {
        FluxBackend.Stop();
        GameFixture.Load("MainScene", 6f);
        var flux = GameFixture.Resolve<FluxManager>();
        Assert.True(flux.OfflineReady);
        Assert.False(flux.client.IsConnected);

        var data = GameFixture.Resolve<DataManager>();
        var inventory = GameFixture.Resolve<InventoryManager>();
        Assert.True(data.IsReady() && inventory.IsReady() && GameFixture.Resolve<ExtendedQuestManager>().IsReady());
        int coins = inventory.GetValue(ExchangeType.SCORE, ScoreType.COIN);
        Assert.True(inventory.Process(new ExchangeData(ExchangeType.SCORE, (int)ScoreType.COIN, 25)));
        Assert.Equal(coins + 25, data.GetData<FluxInventoryData>(InventoryManager.DataKey).Score[((int)ScoreType.COIN).ToString()]);
    }

    [Fact]
    public void APurchaseFailsUnpaid_AndPaysOnlyWhenTheTestMakesTheStorePay()
    {
        GameFixture.Load("MainScene", 1f);
        FluxBackend.Start().SetPackages(Resources.Load<TextAsset>("Packages").text);
        try
        {
            // FluxManager finds the server at its next check and the shop loads its catalogue.
            GameFixture.RunSeconds(6f);
            var payments = GameFixture.Resolve<FluxPaymentManager>();
            Assert.True(payments.IsInAppPaymentReady);
            Package coins = payments.GetPackages("coin").First();
            int amount = coins.items.First().amount;

            var inventory = GameFixture.Resolve<InventoryManager>();
            var signals = GameFixture.Resolve<SignalBus>();
            int failed = 0;
            string paidOrder = null;
            System.Action<PaymentFailSignal> onFail = s => failed++;
            System.Action<PaymentSuccessSignal> onPaid = s => paidOrder = s.OrderId;
            signals.Subscribe(onFail);
            signals.Subscribe(onPaid);
            int before = inventory.GetValue(ExchangeType.SCORE, ScoreType.COIN);
            int total = payments.GetTotalPayment();
            try
            {
                payments.BuyPackage(coins);
                Assert.Equal(1, failed);
                Assert.Null(paidOrder);
                Assert.Equal(before, inventory.GetValue(ExchangeType.SCORE, ScoreType.COIN));
                Assert.Equal(total, payments.GetTotalPayment());

                FluxStore.PaysForTests = true;
                payments.BuyPackage(coins);
                Assert.Equal(1, failed);
                Assert.NotNull(paidOrder);
                Assert.Equal(before + amount, inventory.GetValue(ExchangeType.SCORE, ScoreType.COIN));
                Assert.True(payments.GetTotalPayment() > total);
                Assert.NotNull(payments.GetLastPaymentTime());
            }
            finally
            {
                FluxStore.PaysForTests = false;
                signals.Unsubscribe(onFail);
                signals.Unsubscribe(onPaid);
            }
        }
        finally
        {
            FluxBackend.Stop();
            GameFixture.RunSeconds(6f);
        }
    }
}
