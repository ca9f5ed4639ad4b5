/*
 * Sets up a level-test map scene. It hides the main canvas, submits mock score data, activates
 * unlimited lives, zeroes the coin balance, logs app start once per run and fires
 * SceneReadySignal. After 15 or more tries, the try counter resets and the mock level advances and
 * is submitted again. The canvas is shown only once a single scene remains loaded.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Calnero;
using UnityEngine.SceneManagement;
using FluxCore;
using Zenject;
using com.calnero.sounds;
using com.calnero.managers.inventoryManager;
using com.calnero.managers.exchangeManager;
using Match3;
using DG.Tweening;

public class LevelTestMapSceneLoader : MonoBehaviour
{
    [Inject] private Match3ResultTracker _match3ResultTracker;

    /// <summary>
    /// Static, so it outlives scene reloads and the app-start log is written once per run.
    /// </summary>
    private static bool _isStateLogged;

    public CanvasGroup mainCavasGroup;

    [Inject] private LifeManager _lifeManager;

    [Inject] private InventoryManager _inventoryManager;
    [Inject] private SignalBus _signalBus;
    [Inject] private LogManager _logManager;
    [Inject] private MockScoreManager _mockScoreManager;
    [Inject] private Match3.LevelManager _levelManager;
    [Inject] private SoundManager _soundManager;
    [Inject] private UnlimitedTypeManager _unlimitedTypeManager;

    private IEnumerator Start()
    {
        Application.targetFrameRate = 30;

        mainCavasGroup.alpha = 0f;

        _mockScoreManager.Submit();

        _unlimitedTypeManager.Activate(UnlimitedType.LIVES, 2592000, 200004);

        var currentCoin = _inventoryManager.GetValue(ExchangeType.SCORE, (int)ScoreType.COIN);
        // Processing the negated balance brings coins to zero; a balance of 250 gets an exchange
        // of -250.
        _inventoryManager.Process(new ExchangeData(ExchangeType.SCORE, (int)ScoreType.COIN, -1 * currentCoin), 0);

        if (!_isStateLogged)
        {
            _logManager.logState(LogConstants.AppStarted, null);
            _isStateLogged = true;
        }

        _signalBus.Fire(new SceneReadySignal());

        // Runs after SceneReadySignal has fired; a count of exactly 15 also triggers it.
        if (_match3ResultTracker.GetTryCount() >= 15)
        {
            _match3ResultTracker.ResetTryCount();
            _mockScoreManager.IncreaseAndCommitLevel();
            _mockScoreManager.Submit();
        }

        // Keeps the canvas invisible until every other scene has unloaded.
        yield return new WaitWhile(() => SceneManager.sceneCount > 1);

        mainCavasGroup.alpha = 1f;
    }

    private void OnDestroy()
    {
    }
}
