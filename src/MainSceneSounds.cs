/*
 * Plays the scene's background clips one after another and mutes or unmutes them through volume.
 * The starting clip is picked at random once per application run through static fields, so later
 * scene loads continue from where the index left off. Play schedules itself again after each
 * clip's length. Music toggling sets the volume to 0 or to the default and does not stop playback.
 */
using System;
using System.Collections.Generic;
using com.calnero.sounds;
using FluxCore;
using UnityEngine;
using Zenject;

public class MainSceneSounds : MonoBehaviour, IDisposable
{
	[Inject] private SoundManager _soundManager;
	[Inject] private SignalBus _signalBus;

	#region SerializeField

	[SerializeField] private List<AudioClip> Clips;
	[SerializeField] private AudioSource BackgroundMusic;
	#endregion

	// Playback index, randomized at the first scene and not randomized again till Application reload.
	private static int MusicIndex;
	private static float DefaultMusicVolume = 1f;
	private static bool RandomizeIndex = true;

	private void Awake()
	{
		if (RandomizeIndex)
		{
			MusicIndex = UnityEngine.Random.Range(0, Clips.Count);
			RandomizeIndex = false;
		}
	}
	
	private void Start()
	{
		_signalBus.Subscribe<MusicToggleSignal>(OnMusicToggle);
		
		if (_soundManager.MusicEnable)
		{
			BackgroundMusic.volume = DefaultMusicVolume;
		}
		else
		{
			BackgroundMusic.volume = 0f;
		}

		Play();
	}

	public void Dispose()
	{
		_signalBus.TryUnsubscribe<MusicToggleSignal>(OnMusicToggle);
	}

	private void Play()
	{
		// play
		BackgroundMusic.clip = Clips[MusicIndex % Clips.Count];
		BackgroundMusic.Play();
		MusicIndex++;

		// repeat
		Invoke("Play", BackgroundMusic.clip.length);
	}

	public void OnMusicToggle(MusicToggleSignal musicToggleSignal)
	{
		if (musicToggleSignal.IsMusicOn)
		{
			BackgroundMusic.volume = DefaultMusicVolume;
		}
		else
		{
			BackgroundMusic.volume = 0f;
		}
	}
}
