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
/// The maker's framework at runtime: the game without its backend (the start's setting keeps it off), and with the
/// backend that the start runs, loaded with the operator's data: buying from its catalogue through FluxPaymentManager
/// against the store stand-in (which pays only when the test says so), its tournament, and the saved data it keeps.
/// </summary>
public class FluxTests
{
    [Fact]
    public void WithNoBackendTheGameStartsOfflineAndKeepsItsData()
    {
        // The project boots as the start runs it (the tests that follow, in any order, meet that game); then the backend is kept off.
        GameFixture.Load("MainScene", 1f);
        GameFixture.KeepBackendOff(true);
        try
        {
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
        finally
        {
            // The start's backend is back, and the game has found it at its next check.
            GameFixture.KeepBackendOff(false);
            GameFixture.Load("MainScene", 6f);
        }
    }

    [Fact]
    public void APurchaseFailsUnpaid_AndPaysOnlyWhenTheTestMakesTheStorePay()
    {
        // The shop's catalogue is the operator's, which the start's backend holds.
        GameFixture.Load("MainScene", 1f);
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

    /// <summary>The special offers find their packages in the catalogue that the shop got from the start's backend.</summary>
    [Fact]
    public void TheSpecialOffersFindTheirPackagesInTheServersCatalogue()
    {
        GameFixture.Load("MainScene", 1f);
        Assert.All(GameFixture.Resolve<SpecialOfferManager>().SpecialOfferCollection.SpecialOffers, offer => Assert.NotNull(offer.PaymentPackage));
    }

    /// <summary>
    /// At the tournament's level the operator's event shows on the Hud; a win (the debug agents' end of the level) joins
    /// it and adds the win's score to its leaderboard on the server, which the tournament popup lists.
    /// </summary>
    [Fact]
    public void AWinJoinsTheOperatorsTournamentAndItsScoreIsListed()
    {
        GameFixture.Load("MainScene", 1f);
        var score = GameFixture.Resolve<MockScoreManager>();
        var tournament = GameFixture.Resolve<TournamentManager>();
        var popups = GameFixture.Resolve<PopupManager>();
        int level = score.GetLevel();
        try
        {
            score.SetLevelCheat(5);
            GameFixture.Resolve<LifeManager>().GainLife(1, 0);
            GameFixture.Load("MainScene", 8f);
            Assert.True(tournament.IsTournamentActive());
            Assert.True(GameObject.Find("TournamentButton").activeInHierarchy);
            popups.ClearQueue();
            for (int i = 0; i < 10 && popups.CurrentPopup != null; i++)
            {
                popups.Hide(popups.CurrentPopup);
                GameFixture.RunSeconds(2f);
            }
            int before = tournament.IsJoined() ? tournament.GetScore() : 0;

            GameFixture.Input("tap PlayButton");
            GameFixture.RunSeconds(1f);
            Assert.True(popups.IsOpen<LevelEnterPopup>());
            GameFixture.Input("tap LevelEnterPopup/PlayButton");
            GameFixture.RunSeconds(5f);
            Assert.Equal("Match3Scene", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
            Match3.StateManager.Instance.DebugEnd();
            GameFixture.RunSeconds(2f);
            int won = PlayerPrefs.GetInt("TournamentRewardHudBuffer");
            Assert.True(tournament.IsJoined());
            Assert.Equal(before + won, tournament.GetScore());
            Assert.Equal(before + won, FluxBackend.Current.GetLeaderboard(tournament.GetTournamentLeaderboardId())
                .Single(e => e.AppUid == GameFixture.Resolve<FluxManager>().client.appuid).Score);

            // The success popup (after the moves left are set off) is tapped on until the game is back in MainScene.
            for (int i = 0; i < 20 && UnityEngine.SceneManagement.SceneManager.GetActiveScene().name != "MainScene"; i++)
            {
                if (popups.IsOpen<LevelSuccessPopup>())
                {
                    GameFixture.Input("tap LevelSuccessPopup");
                }
                GameFixture.RunSeconds(2f);
            }
            popups.ClearQueue();
            GameFixture.Input("tap TournamentButton");
            GameFixture.RunSeconds(3f);
            Assert.True(popups.IsOpen<TournamentDetailPopup>());
            Assert.Contains(Object.FindObjectsOfType<TournamentPlayerItem>(), item => item.playerScoreTextSelf.gameObject.activeSelf
                && item.playerScoreTextSelf.text == (before + won).ToString());
        }
        finally
        {
            for (int i = 0; i < 10 && popups.CurrentPopup != null; i++)
            {
                popups.Hide(popups.CurrentPopup);
                GameFixture.RunSeconds(1f);
            }
            score.SetLevelCheat(level);
        }
    }

    /// <summary>
    /// A device whose saved data was put back to an older copy meets the server's later copy at the next start's first
    /// contact: the player is offered local against remote, and remote restores the later level.
    /// </summary>
    [Fact]
    public void SavedDataBehindTheServersIsOfferedAndRemoteRestoresTheLaterLevel()
    {
        GameFixture.Load("MainScene", 1f);
        var data = GameFixture.Resolve<DataManager>();
        var score = GameFixture.Resolve<MockScoreManager>();
        var popups = GameFixture.Resolve<PopupManager>();
        string file = JsonSupport.PersistentPath(DataManager.LocalFile);
        string appUid = PlayerPrefs.GetString("FluxAppUserID");
        int level = score.GetLevel();
        DataManager next = null;
        try
        {
            data.SyncData(true);
            string older = System.IO.File.ReadAllText(file);
            score.SetLevelCheat(level + 1);
            score.Submit();
            data.SyncData(true);
            System.IO.File.WriteAllText(file, older);

            // The next start's saved data, which compares itself with the server's at its first contact.
            next = GameFixture.Project.Instantiate<DataManager>();
            next.Initialize();
            GameFixture.RunSeconds(1f);
            var popup = popups.GetActivePopup<DataSelectionPopup>();
            Assert.NotNull(popup);
            var levels = popup.GetComponentsInChildren<UnityEngine.UI.Text>().ToDictionary(t => t.name, t => t.text);
            Assert.Equal((level.ToString(), (level + 1).ToString()), (levels["LocalLevel"], levels["RemoteLevel"]));
            GameFixture.Input("tap RemoteToggle");
            GameFixture.Input("tap ChooseButton");
            var saved = JsonSupport.LoadFromPersistent<System.Collections.Generic.Dictionary<string, string>>(DataManager.LocalFile);
            Assert.Equal(level + 1, JsonSupport.LoadFromString<FluxCommonData>(saved["Common"]).Level);
            // The restart that it asks for.
            Assert.True(popups.IsOpen<ConfirmationPopup>());
        }
        finally
        {
            next?.Dispose();
            popups.Hide<ConfirmationPopup>();
            GameFixture.RunSeconds(1f);
            PlayerPrefs.SetString("FluxAppUserID", appUid);
            data.EnableCloudSync = true;
            score.SetLevelCheat(level);
            score.Submit();
            data.SyncData(true);
        }
    }
}
