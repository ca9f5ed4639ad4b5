using System;
using System.Collections.Generic;
using System.Linq;
using com.calnero.notification;
using DeviceNotifications;
using FluxCore.Adaptors;
using UnityEngine;
using Xunit;
using Zenject;

/// <summary>
/// The notification setters schedule and cancel the game's local notifications with the device (its
/// stand-in records them); the player's setting gates them; delivered and tapped ones are reported.
/// </summary>
public class NotificationTests
{
    private static ScheduledNotification Scheduled(int id)
    {
        return LocalNotificationService.Scheduled.FirstOrDefault(n => n.Id == id);
    }

    private static double SecondsToFire(int id)
    {
        return (Scheduled(id).FireTime - Timestamp.GetServerDateTime()).TotalSeconds;
    }

    [Fact]
    public void LifeSettersScheduleTheFullLivesNoticeAndCancelItWhenFull()
    {
        GameFixture.Load("MainScene");
        var lifeManager = GameFixture.Resolve<LifeManager>();
        lifeManager.GainLife(lifeManager.GetMaxGainAmount(), 0);
        GameFixture.RunSeconds(0.1f);
        Assert.Null(Scheduled(1001));

        // The 3 and 7 day reminders are there from the program's start (the tests before this one ran since).
        Assert.InRange(SecondsToFire(1), 3 * 86400 - 600, 3 * 86400);
        Assert.InRange(SecondsToFire(2), 7 * 86400 - 600, 7 * 86400);

        // One life spent: full again in one refill period, with the title and text translated.
        lifeManager.SpendLife(1, 0);
        GameFixture.RunSeconds(0.1f);
        var notice = Scheduled(1001);
        Assert.Equal("Lives are full!", notice.Title);
        Assert.Equal("Your lives are full again. Come and play!", notice.Body);
        Assert.Equal("lives", notice.Channel);
        Assert.InRange(SecondsToFire(1001), LifeManager.LifeAddPeriod - 5, LifeManager.LifeAddPeriod);

        // Another life: one period more, replacing the notice (one per id).
        lifeManager.SpendLife(1, 0);
        GameFixture.RunSeconds(0.1f);
        Assert.Single(LocalNotificationService.Scheduled, n => n.Id == 1001);
        Assert.InRange(SecondsToFire(1001), 2 * LifeManager.LifeAddPeriod - 5, 2 * LifeManager.LifeAddPeriod);

        // Lives full again: nothing left to tell.
        lifeManager.GainLife(2, 0);
        GameFixture.RunSeconds(0.1f);
        Assert.Null(Scheduled(1001));

        // The wheel spun: "spin ready" when its cooldown ends; ready again: "spin forgotten" an hour on.
        var scores = GameFixture.Resolve<MockScoreManager>();
        int level = scores.GetLevel();
        scores.SetLevelCheat(2);
        try
        {
            var spin = GameFixture.Resolve<SpinManager>();
            spin.OnSpin();
            Assert.InRange(SecondsToFire(1002), spin.GetTimeInterval() - 5, spin.GetTimeInterval());
            Assert.Null(Scheduled(1003));
            spin.DeleteTimeEntry();
            Assert.Null(Scheduled(1002));
            Assert.InRange(SecondsToFire(1003), 3600 - 5, 3600);
        }
        finally
        {
            scores.SetLevelCheat(level);
        }
    }

    [Fact]
    public void SettingGatesNotificationsAndDeliveredOnesAreReported()
    {
        GameFixture.Load("MainScene");
        var notificationManager = GameFixture.Resolve<NotificationManager>();
        var lifeManager = GameFixture.Resolve<LifeManager>();
        var signalBus = GameFixture.Resolve<SignalBus>();
        var received = new List<int>();
        var clicked = new List<int>();
        Action<NotificationReceivedSignal> onReceived = s => received.AddRange(s.ReceivedNotifications.Select(n => n.Id));
        Action<NotificationClickedSignal> onClicked = s => clicked.Add(s.Notification.Id);
        signalBus.Subscribe(onReceived);
        signalBus.Subscribe(onClicked);
        try
        {
            lifeManager.GainLife(lifeManager.GetMaxGainAmount(), 0);
            lifeManager.SpendLife(1, 0);
            GameFixture.RunSeconds(0.1f);
            Assert.NotNull(Scheduled(1001));

            // Turned off: the device holds nothing, and what is added meanwhile does not reach it.
            notificationManager.NotificationEnabled = false;
            Assert.Empty(LocalNotificationService.Scheduled);
            notificationManager.AddNotification(new NotificationDataCheat("Hello", "World", 600));
            Assert.Empty(LocalNotificationService.Scheduled);

            // Turned on: what is still due is scheduled again; ended ones stay away.
            notificationManager.EndNotification(1000);
            notificationManager.NotificationEnabled = true;
            Assert.NotNull(Scheduled(1001));
            Assert.NotNull(Scheduled(1));
            Assert.Null(Scheduled(1000));

            // One due now: reported when the player comes back to the game, and once tapped, as clicked.
            notificationManager.AddNotification(new NotificationDataCheat("Hello", "World", 0));
            var due = Scheduled(1000);
            Assert.Equal("Hello", due.Title);
            LocalNotificationService.Open(due);
            UnityEngine.PlayerLoop.Broadcast("OnApplicationPause", false);
            Assert.Equal(new[] { 1000 }, received);
            Assert.Equal(new[] { 1000 }, clicked);
            Assert.Null(Scheduled(1000));
            Assert.NotNull(Scheduled(1001));
        }
        finally
        {
            signalBus.TryUnsubscribe(onReceived);
            signalBus.TryUnsubscribe(onClicked);
            notificationManager.NotificationEnabled = true;
            lifeManager.GainLife(lifeManager.GetMaxGainAmount(), 0);
            GameFixture.RunSeconds(0.1f);
        }
    }
}
