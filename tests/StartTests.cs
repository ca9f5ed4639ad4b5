using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using com.calnero.puzzlecafe;
using UnityEngine;
using Xunit;
using Zenject;

/// <summary>
/// The start: the project container and MainScene boot through the player's own Boot code, and MainScene's
/// loader reaches its ready state with no error on the way.
/// </summary>
public class StartTests
{
    [Fact]
    public void ProjectAndMainSceneBootToTheLoaderCompleteSignal()
    {
        if (GameFixture.Project != null)
        {
            // A scene left by an earlier test goes with no popup open (a popup destroyed with its scene logs an error).
            var popups = GameFixture.Project.Resolve<PopupManager>();
            popups.ClearQueue();
            while (popups.CurrentPopup != null)
            {
                popups.Hide(popups.CurrentPopup);
            }
            GameFixture.RunSeconds(1f);
        }
        var errors = new List<string>();
        Application.LogCallback onLog = (message, stack, type) =>
        {
            // (A player below the tournament's level is logged as a tournament error by the game's own check.)
            if ((type == LogType.Exception || type == LogType.Error) && message != "TOURNAMENT | RefreshTournament - Error")
            {
                errors.Add(message);
            }
        };
        var fired = new List<string>();
        Action ready = () => fired.Add("ready");
        Action complete = () => fired.Add("complete");
        Application.logMessageReceived += onLog;
        SignalBus signalBus = null;
        try
        {
            Boot.Start("MainScene");
            signalBus = GameFixture.Project.Resolve<SignalBus>();
            signalBus.Subscribe<SceneReadySignal>(ready);
            signalBus.Subscribe<MainSceneLoaderCompleteSignal>(complete);
            GameFixture.RunSeconds(5f);

            Assert.Equal(new[] { "ready", "complete" }, fired);
            Assert.True(errors.Count == 0, string.Join("\n", errors));
            // Both areas of the data were built, and the loader showed the Hud and let it be used.
            Assert.Equal(2, GameFixture.Resolve<AreaLoader>().GetAllAreas().Count);
            var hud = GameFixture.Resolve<SceneResourceHolder>().Hud.GetComponent<CanvasGroup>();
            Assert.Equal(1f, hud.alpha);
            Assert.True(hud.interactable);
        }
        finally
        {
            Application.logMessageReceived -= onLog;
            signalBus?.TryUnsubscribe<SceneReadySignal>(ready);
            signalBus?.TryUnsubscribe<MainSceneLoaderCompleteSignal>(complete);
        }
    }

    /// <summary>
    /// The player's quit ends the contexts as the engine's exit does, so the comeback manager saves when the game was left:
    /// the next start past the comeback's interval (1 s, by its cheat, at level 2) opens the comeback popup.
    /// </summary>
    [Fact]
    public void AStartPastTheComebackIntervalAfterTheQuitOpensTheComebackPopup()
    {
        string data = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        string cheat = "tap 180 480\ntap 180 480\ntap 900 1440\ntap 180 1440\nwait 1\n";
        Play(data, "wait 3\n" + cheat + "tap \"Level\"\ntype InputField 2\ntap ApplyButton\nwait 1\n" + cheat
            + "tap \"ComebackReward\"\ntap ArgumentToggle\ntype StringArgumentPrefab(Clone)/InputField 1\ntap ApplyButton\nquit\n");
        Thread.Sleep(1500);
        Assert.Contains("ComebackPopup [", Play(data, "wait 3\ntree ComebackPopup\nquit\n"));
    }

    /// <summary>The start (`dotnet Player.dll`) on a data folder, given its input lines; what it printed.</summary>
    private static string Play(string data, string input)
    {
        var start = new ProcessStartInfo("dotnet", typeof(Program).Assembly.Location) { RedirectStandardInput = true, RedirectStandardOutput = true };
        start.Environment["UNITY_PERSISTENT_DATA_PATH"] = data;
        using (Process player = Process.Start(start))
        {
            player.StandardInput.Write(input);
            player.StandardInput.Close();
            return player.StandardOutput.ReadToEnd();
        }
    }
}
