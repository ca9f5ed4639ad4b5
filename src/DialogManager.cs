/*
 * Loads the dialog collection during preload, then plays a dialog by id as a chain of speech
 * windows sorted by order. Each window except the last gets a continuation that fires the
 * speech-finished signal and shows the remaining speeches. Every window also receives the end
 * callback, which fires the dialog-finished signal. Dialog start and end signals bracket the whole
 * chain.
 */
using FluxCore;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public sealed class DialogManager : com.calnero.managers.ZenjectBaseManager<DialogManager>
{
    // Inject
    [Zenject.Inject] private DialogWindow.Factory _dialogFactory;
    [Zenject.Inject] private Zenject.SignalBus _signalBus;

    // Properties
    public DialogCollection Dialogs;
    private const string CollectionPath = "Dialogues";

    protected override IEnumerator PreloadAssets()
    {
        ReadCollection<DialogCollection>(CollectionPath, (DialogCollection c) => Dialogs = c);
        yield return WaitForAssets();
    }

    protected override IEnumerator InitializeManager()
    {
        this.SetManagerReady();
        yield break;
    }

    private void StartDialog(Dialog dialog)
    {
        // Fire StartDialog Event
        _signalBus.Fire(new DialogSignal(dialog, true));

        ShowSpeechList(dialog, dialog.speechs.OrderBy(s => s.order).ToList(), () =>
        {
            // Fire FinishDialog Event
            _signalBus.Fire(new DialogSignal(dialog, false));
        });
    }

    public void StartDialog(string id) => StartDialog(Dialogs.GetDialogById(id));

    private void ShowSpeech(Speech speech, Dialog dialog, Action callback, Action endCallback)
    {
        // Fire StartSpeech Event
        _signalBus.Fire(new SpeechSignal(dialog, speech, true));

        DialogWindow dialogWindow = _dialogFactory.Create();
        dialogWindow.Init(speech, dialog.id, callback, endCallback);
    }

    /// <summary>
    /// Copies the list before popping so that the caller's list is left unchanged. For example,
    /// speeches A, B and C show A with a continuation for B and C, then B with one for C, then C
    /// alone.
    /// </summary>
    private void ShowSpeechList(Dialog dialog, List<Speech> list, Action endCallback)
    {
        List<Speech> tmpList = new List<Speech>();
        tmpList.AddRange(list);

        if (tmpList.Count > 1)
        {
            Speech tmpSp = tmpList.PopAt<Speech>(0);
            ShowSpeech(tmpSp, dialog, () =>
            {
                // Fire FinishSpeech Event
                _signalBus.Fire(new SpeechSignal(dialog, tmpSp, false));

                ShowSpeechList(dialog, tmpList, endCallback);
            }, endCallback);

        }
        else
        {
            // The final speech gets no continuation, so no speech-finished signal is fired for it
            // here.
            ShowSpeech(tmpList.PopAt<Speech>(0), dialog, null, endCallback);
        }
    }
}

public class DialogSignal
{
    public Dialog Dialog;
    public bool IsStarted;
    public DialogSignal(Dialog dialog, bool isStarted)
    {
        this.Dialog = dialog;
        this.IsStarted = isStarted;
    }
}

public class SpeechSignal
{
    public Dialog Dialog;
    public Speech Speech;

    public bool IsStarted;

    public SpeechSignal(Dialog dialog, Speech speech, bool isStarted)
    {
        this.Dialog = dialog;
        this.Speech = speech;
        this.IsStarted = isStarted;
    }
}
