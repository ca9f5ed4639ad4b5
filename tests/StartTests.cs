using System;
using System.Collections.Generic;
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
}
