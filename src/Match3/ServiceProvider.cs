/*
 * Makes five Zenject-injected services reachable through a static Instance, for code such as
 * ReturnButton that reads the static property. Initialize assigns Instance, so it stays null until
 * then. Dispose clears it only if it still refers to this object, so disposing an older provider
 * never clears a newer one.
 */
using System;
using com.calnero.managers.cheatManager;
using com.calnero.sounds;
using UnityEngine;
using Zenject;

namespace Match3
{
    public class ServiceProvider : MonoBehaviour, IInitializable, IDisposable
    {
        public static ServiceProvider Instance { get; private set; }

        [Inject] private CheatManager _cheatManager;
        [Inject] private SoundManager _soundManager;
        [Inject] private SignalBus _signalBus;
        [Inject] private LevelManager _levelManager;
        [Inject] private MockScoreManager _mockScoreManager;

        public CheatManager CheatManager => _cheatManager;
        public SoundManager SoundManager => _soundManager;
        public SignalBus SignalBus => _signalBus;
        public LevelManager LevelManager => _levelManager;
        public MockScoreManager MockScoreManager => _mockScoreManager;

        public void Initialize()
        {
            Instance = this;
        }

        public void Dispose()
        {
            if (Instance == this)
            {
                Instance = null;
            }
        }
    }
}
