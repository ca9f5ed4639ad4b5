/*
 * Shows a placeholder "..." balloon on this character while it is the active speaker of a speech,
 * and hides it when that speech or the whole dialog ends, driven by DialogSignal and SpeechSignal.
 * The _speaking flag keeps show and hide paired, so repeated start or end signals change nothing.
 */
using System.Diagnostics;
using UnityEngine;
using Zenject;

[RequireComponent(typeof(Character))]
public class CharacterAnimateOnDialog : MonoBehaviour
{
    [Inject] private SignalBus _signalBus;

    [SerializeField] private bool LogEnable;
    [SerializeField] private Character CharacterControl;
    private bool _speaking;
    private string _id;


    private void OnValidate()
    {
        CharacterControl = GetComponent<Character>();
    }

    private void Start()
    {
        // Panel id as a string, matched against the speech's active speaker.
        _id = string.Empty + CharacterControl.CharacterPanelId;
        _signalBus.Subscribe<DialogSignal>(OnDialog);
        _signalBus.Subscribe<SpeechSignal>(OnSpeech);
    }

    private void OnSpeech(SpeechSignal speechSignal)
    {
        if (speechSignal.IsStarted)
        {
            SpeechStarted(speechSignal.Speech);
        }
        else
        {
            SpeechEnded(speechSignal.Speech);
        }
    }

    private void OnDialog(DialogSignal dialogSignal)
    {
        if (dialogSignal.IsStarted)
        {
            DialogStarted(dialogSignal.Dialog);
        }
        else
        {
            DialogEnded(dialogSignal.Dialog);
        }
    }

    public void DialogStarted(Dialog dialog)
    {
    }

    public void DialogEnded(Dialog dialog)
    {
        // Dialog end hides the balloon even if no speech end arrived for this speaker.
        if (_speaking)
        {
            CharacterControl.SpeechBalloon.Hide();
            _speaking = false;
        }
    }


    public void SpeechStarted(Speech speech)
    {
        if (speech.GetActiveSpeaker() == _id && !_speaking)
        {
            _speaking = true;
            // Passes a duration of 0; the balloon is hidden explicitly by SpeechEnded or
            // DialogEnded.
            CharacterControl.SpeechBalloon.Show("...", 0);
        }
    }

    public void SpeechEnded(Speech speech)
    {
        if (speech.GetActiveSpeaker() == _id && _speaking)
        {
            CharacterControl.SpeechBalloon.Hide();
            _speaking = false;
        }
    }

    private void OnDestroy()
    {
        if (_signalBus != null)
        {
            _signalBus.Unsubscribe<DialogSignal>(OnDialog);
            _signalBus.Unsubscribe<SpeechSignal>(OnSpeech);
        }
    }

    [Conditional("UNITY_EDITOR")]
    private void Log(string str)
    {
        if (!LogEnable)
            return;

        UnityEngine.Debug.LogFormat("{0} {1} speaking:{2} AnimateOnDialog", name, str, _speaking);
    }
}
