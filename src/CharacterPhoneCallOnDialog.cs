/*
 * Plays a phone-call action on this character while the current speech has the phone flag set, and
 * stops it when a speech without the flag starts or the dialog ends. Speech end signals are
 * ignored, and _animating makes repeated states no-ops.
 */
using System.Diagnostics;
using UnityEngine;
using Zenject;

[RequireComponent(typeof(Character))]
public class CharacterPhoneCallOnDialog : MonoBehaviour
{
    [Inject] private SignalBus _signalBus;
    [SerializeField] private bool LogEnable;
    [SerializeField] private Character CharacterControl;
    private bool _animating;
    private string _id;

    private void OnValidate()
    {
        CharacterControl = GetComponent<Character>();
    }

    private void Start()
    {
        CharacterControl = GetComponent<Character>();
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
    }

    private void OnDialog(DialogSignal dialogSignal)
    {
        if (!dialogSignal.IsStarted)
        {
            DialogEnded(dialogSignal.Dialog);
        }
    }

    public void DialogEnded(Dialog dialog)
    {
        if (_animating)
        {
            CharacterControl.StopAction();
            _animating = false;
        }
    }


    public void SpeechStarted(Speech speech)
    {
        // Reacts to every speech start, whatever the speaker.
        SetPhoneState(speech.IsPhoneActive);
    }

    public void SetPhoneState(bool state)
    {
        if (_animating != state)
        {
            if (state)
            {
                // The largest float is passed as duration; the action ends here through
                // StopAction.
                CharacterControl.PlayAction("PhoneCallThenSpeak", float.MaxValue);
            }
            else
            {
                CharacterControl.StopAction();
            }

            _animating = state;
        }
    }

    private void OnDestroy()
    {
        _signalBus.Unsubscribe<DialogSignal>(OnDialog);
        _signalBus.Unsubscribe<SpeechSignal>(OnSpeech);
    }

    [Conditional("UNITY_EDITOR")]
    private void Log(string str)
    {
        if (!LogEnable)
            return;

        UnityEngine.Debug.LogFormat("{0} {1} speaking:{2} AnimateOnDialog", name, str, _animating);
    }
}
