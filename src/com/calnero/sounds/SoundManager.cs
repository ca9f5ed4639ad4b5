using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using Zenject;

namespace com.calnero.sounds
{
    /// <summary>
    /// Plays the game's sound effects by id (the list is Resources "Sounds/SoundAssets") and keeps
    /// the sound and music settings in PlayerPrefs. Nothing plays while sound is off; changing a
    /// setting fires SoundToggleSignal or MusicToggleSignal so the scene's sources follow it.
    /// </summary>
    public class SoundManager : MonoBehaviour
    {
        private const string SoundAssetsPath = "Sounds/SoundAssets";
        private const string ClipFolder = "Sounds/";
        private const string SoundPrefsKey = "Settings.SoundEnable";
        private const string MusicPrefsKey = "Settings.MusicEnable";

        [InjectOptional] private SignalBus _signalBus;

        private Dictionary<string, SoundAsset> _soundAssets;
        private readonly Dictionary<string, AudioSource> _sources = new Dictionary<string, AudioSource>();
        private readonly List<AudioSource> _pausedMusic = new List<AudioSource>();
        private bool _isSfxMuted;

        public bool IsReady()
        {
            LoadSoundAssets();
            return _soundAssets != null;
        }

        public bool SoundEnable
        {
            get { return PlayerPrefs.GetInt(SoundPrefsKey, 1) == 1; }
            set
            {
                if (value == SoundEnable) return;
                PlayerPrefs.SetInt(SoundPrefsKey, value ? 1 : 0);
                PlayerPrefs.Save();
                if (!value)
                {
                    foreach (var id in new List<string>(_sources.Keys))
                    {
                        StopSound(id);
                    }
                }
                if (_signalBus != null) _signalBus.Fire(new SoundToggleSignal(value));
            }
        }

        public bool MusicEnable
        {
            get { return PlayerPrefs.GetInt(MusicPrefsKey, 1) == 1; }
            set
            {
                if (value == MusicEnable) return;
                PlayerPrefs.SetInt(MusicPrefsKey, value ? 1 : 0);
                PlayerPrefs.Save();
                if (_signalBus != null) _signalBus.Fire(new MusicToggleSignal(value));
            }
        }

        private void Awake()
        {
            LoadSoundAssets();
        }

        public SoundAsset GetSoundAsset(string soundId)
        {
            LoadSoundAssets();
            SoundAsset asset;
            return _soundAssets.TryGetValue(soundId, out asset) ? asset : null;
        }

        /// <summary>
        /// Plays the sound on its own source. With restartIfPlaying false a sound that is still
        /// running is left to finish instead of starting over. Does nothing while sound is off or
        /// for an unknown id.
        /// </summary>
        public void PlaySound(string soundId, bool restartIfPlaying = true)
        {
            if (!SoundEnable) return;
            var asset = GetSoundAsset(soundId);
            if (asset == null)
            {
                Debug.LogWarning("Unknown sound id " + soundId);
                return;
            }

            var source = GetSource(soundId, asset);
            if (source.clip == null) return;
            if (!restartIfPlaying && source.isPlaying) return;

            source.Stop();
            source.volume = _isSfxMuted ? 0f : 1f;
            source.Play();
        }

        public void StopSound(string soundId)
        {
            AudioSource source;
            if (_sources.TryGetValue(soundId, out source))
            {
                source.Stop();
            }
        }

        /// <summary>
        /// Pauses the background music: every playing source in the scene that is not one of this
        /// manager's effect sources. ResumeBg lets the same sources go on.
        /// </summary>
        public void PauseBg()
        {
            var ownSources = new HashSet<AudioSource>(_sources.Values);
            foreach (var source in FindObjectsOfType<AudioSource>())
            {
                if (!ownSources.Contains(source) && source.isPlaying)
                {
                    source.Pause();
                    _pausedMusic.Add(source);
                }
            }
        }

        public void ResumeBg()
        {
            foreach (var source in _pausedMusic)
            {
                if (source != null)
                {
                    source.UnPause();
                }
            }
            _pausedMusic.Clear();
        }

        public void MuteSfx()
        {
            _isSfxMuted = true;
            foreach (var source in _sources.Values)
            {
                source.volume = 0f;
            }
        }

        public void UnMuteSfx()
        {
            _isSfxMuted = false;
            foreach (var source in _sources.Values)
            {
                source.volume = 1f;
            }
        }

        private AudioSource GetSource(string soundId, SoundAsset asset)
        {
            AudioSource source;
            if (!_sources.TryGetValue(soundId, out source))
            {
                source = gameObject.AddComponent<AudioSource>();
                source.clip = Resources.Load<AudioClip>(ClipFolder + asset.assetName);
                _sources[soundId] = source;
            }
            return source;
        }

        private void LoadSoundAssets()
        {
            if (_soundAssets != null) return;
            _soundAssets = new Dictionary<string, SoundAsset>();
            var text = Resources.Load<TextAsset>(SoundAssetsPath);
            if (text == null) return;
            foreach (var asset in JsonConvert.DeserializeObject<List<SoundAsset>>(text.text))
            {
                _soundAssets[asset.id] = asset;
            }
        }
    }
}
