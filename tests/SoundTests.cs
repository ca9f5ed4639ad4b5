/*
 * Drives the MainScene's SoundManager through a mute and unmute cycle and checks that effects and
 * background music follow the settings, that toggle signals arrive, and that a second SoundManager
 * created after a PlayerPrefs reload reads the settings back. Two effect clips come from a swapped
 * Resources.AssetProvider, so whether an AudioSource holds them shows whether they were ever
 * loaded.
 */
using System.Collections.Generic;
using com.calnero.sounds;
using UnityEngine;
using Xunit;
using Zenject;

/// <summary>
/// The sound and music settings gate what plays, fire their signals and are kept across a restart.
/// </summary>
public class SoundTests
{
    /// <summary>
    /// Looks up the asset name for the id and returns the SoundManager's AudioSource whose clip has
    /// that name, or null when there is none, which the test reads as the effect never having been
    /// loaded.
    /// </summary>
    private static AudioSource Effect(SoundManager soundManager, string soundId)
    {
        var clipName = soundManager.GetSoundAsset(soundId).assetName;
        foreach (var source in soundManager.GetComponents<AudioSource>())
        {
            if (source.clip != null && source.clip.name == clipName)
            {
                return source;
            }
        }
        return null;
    }

    [Fact]
    public void SettingsGateSoundAndMusicAndSurviveRestart()
    {
        GameFixture.Load("MainScene");
        var soundManager = GameFixture.Resolve<SoundManager>();
        var signalBus = GameFixture.Resolve<SignalBus>();
        var sounds = new List<bool>();
        var music = new List<bool>();
        System.Action<SoundToggleSignal> onSound = s => sounds.Add(s.IsSoundOn);
        System.Action<MusicToggleSignal> onMusic = s => music.Add(s.IsMusicOn);
        signalBus.Subscribe(onSound);
        signalBus.Subscribe(onMusic);
        var restarted = new GameObject("RestartedSoundManager");
        // The clips of two effects that nothing else plays, as the project's sound files would be: 5 s long.
        var assets = Resources.AssetProvider;
        // Substring(7) drops the "Sounds/" prefix, so "Sounds/sound_12" yields a clip named
        // "sound_12"; every other request goes to the saved provider.
        Resources.AssetProvider = (path, type) => type == typeof(AudioClip) && (path == "Sounds/sound_12" || path == "Sounds/sound_17")
            ? new AudioClip { name = path.Substring(7), length = 5f }
            : assets(path, type);
        try
        {
            Assert.True(soundManager.SoundEnable && soundManager.MusicEnable);
            var backgroundMusic = Object.FindObjectOfType<MainSceneSounds>().transform.Find("BackgroundMusic").GetComponent<AudioSource>();
            Assert.Equal(1f, backgroundMusic.volume);
            soundManager.PlaySound("12");
            Assert.True(Effect(soundManager, "12").isPlaying);

            // Both turned off, as the settings panel's buttons do it.
            soundManager.MuteSfx();
            soundManager.SoundEnable = false;
            soundManager.PauseBg();
            soundManager.MusicEnable = false;
            Assert.False(soundManager.SoundEnable);
            Assert.False(soundManager.MusicEnable);
            // One entry each: the four calls above together raised a single signal per setting.
            Assert.Equal(new[] { false }, sounds);
            Assert.Equal(new[] { false }, music);
            Assert.False(Effect(soundManager, "12").isPlaying);
            Assert.Equal(0f, backgroundMusic.volume);
            soundManager.PlaySound("12");
            soundManager.PlaySound("17");
            Assert.False(Effect(soundManager, "12").isPlaying);
            // Null rather than stopped: with sound off, effect 17 never got a source.
            Assert.Null(Effect(soundManager, "17"));

            // After a restart the settings still hold and still gate the effects.
            PlayerPrefs.Reload();
            // A SoundManager on its own object stands for the restarted game and reads the
            // settings after the reload.
            var fresh = restarted.AddComponent<SoundManager>();
            Assert.False(fresh.SoundEnable);
            Assert.False(fresh.MusicEnable);
            fresh.PlaySound("17");
            Assert.Null(Effect(fresh, "17"));

            // Turned on again, effects play and the music is heard.
            soundManager.UnMuteSfx();
            soundManager.SoundEnable = true;
            soundManager.ResumeBg();
            soundManager.MusicEnable = true;
            // Each list gains one true entry from turning the settings back on.
            Assert.Equal(new[] { false, true }, sounds);
            Assert.Equal(new[] { false, true }, music);
            Assert.Equal(1f, backgroundMusic.volume);
            soundManager.PlaySound("17");
            Assert.True(Effect(soundManager, "17").isPlaying);
        }
        finally
        {
            Resources.AssetProvider = assets;
            signalBus.TryUnsubscribe(onSound);
            signalBus.TryUnsubscribe(onMusic);
            // Destroyed at once so the extra SoundManager and its sources are gone before the next
            // test.
            Object.DestroyImmediate(restarted);
            // Turned back on after unsubscribing, so later tests start with sound and music
            // enabled and these lists receive no further signals.
            soundManager.SoundEnable = true;
            soundManager.MusicEnable = true;
        }
    }
}
