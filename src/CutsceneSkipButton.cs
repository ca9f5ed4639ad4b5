/*
 * Shows a skip button during skippable cutscenes and fades it in and out. A CutsceneSignal
 * activates the object when a cutscene starts and CanSkip holds, and deactivates it in every other
 * case. A click skips the open dialog window if one is active, or else the whole cutscene. It then
 * fades the button out and fades it back in only if no hide key is held. AddHideKey and
 * RemoveHideKey hide the button through named locks, and each new sequence first forces the
 * previous one to finish, which runs its callbacks at once.
 */
using System;
using com.calnero.quests;
using Core.Manager;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class CutsceneSkipButton : MonoBehaviour
{
    [Inject] private CutsceneManager         _cutsceneManager;
    [Inject] private MockScoreManager        _scoreManager;
    [Inject] private SignalBus               _signalBus;
    [Inject] private ExtendedQuestManager    _extendedQuestManager;
    
    #region SerializeField

    [SerializeField] private Button Button;
    [SerializeField] private CanvasGroup CanvasGroup;

    #endregion
    private Sequence _sequence;

    private KeyCounter KeyCounter = new KeyCounter();

    private void Start()
    {
        Button.onClick.AddListener(OnClick);
        // Gives the cutscene manager a reference to this button, then starts hidden until a
        // cutscene signal arrives.
        _cutsceneManager.cutsceneSkipButton = this;
        _signalBus.Subscribe<CutsceneSignal>(OnCutscene);
        gameObject.SetActive(false);
    }

    private void OnClick()
    {
        if (DialogWindow.Instance != null && DialogWindow.Instance.gameObject.activeInHierarchy)
        {
            DialogWindow.Instance.Skip();
        }
        else
        {
            _cutsceneManager.SkipCutscene();
        }
        CanvasGroup.interactable = false;
        
        ForceFinishActiveSequence();
        _sequence = DOTween.Sequence().Append(CanvasGroup.DOFade(0f, 0.25f))
            .AppendInterval(0.25f)
            .OnComplete(() =>
            {
                if (KeyCounter.IsOpen())
                {
                    CanvasGroup.DOFade(1f, 0.25f);
                    CanvasGroup.interactable = true;
                }
            });
    }

    private void OnCutscene(CutsceneSignal cutsceneSignal)
    {
        if (cutsceneSignal.IsStarted && CanSkip())
        {
            gameObject.SetActive(true);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    public void AddHideKey(string commandName)
    {
        // The fade-out runs only when AddLock changes IsOpen(), so adding a second key while the
        // button is already hidden changes nothing visible.
        var wasOpen = KeyCounter.IsOpen();
        KeyCounter.AddLock(commandName);
        if (KeyCounter.IsOpen() != wasOpen)
        {
            ForceFinishActiveSequence();
            CanvasGroup.interactable = false;
            _sequence = DOTween.Sequence().Append(CanvasGroup.DOFade(0f, 0.25f));
        }
    }

    public void RemoveHideKey(string commandName)
    {
        KeyCounter.RemoveLock(commandName);
        // Once IsOpen() is true, the button fades back in after a 0.25 s pause, and it becomes
        // clickable only when the fade ends.
        if (KeyCounter.IsOpen())
        {
            ForceFinishActiveSequence();
            _sequence = DOTween.Sequence()
                .AppendInterval(0.25f)
                .Append(CanvasGroup.DOFade(1f, 0.25f))
                .OnComplete(() =>
                {
                    CanvasGroup.interactable = true;
                });
        }
    }

    private void ForceFinishActiveSequence()
    {
        if (_sequence != null && !_sequence.IsComplete())
        {
            // execute all the event immediately, skip the animations
            _sequence.Complete(true);
        }
    }

    private bool CanSkip()
    {
        // A cutscene can be skipped above level 2, or at any level while some quest is in
        // AreaActive state. For example, at level 2 with no such quest the button stays hidden.
        return _scoreManager.GetLevel() > 2
               || _extendedQuestManager.GetActiveQuests(a => a.QuestState == QuestStateType.AreaActive).Count > 0;
    }
    
    private void OnDestroy()
    {
        _signalBus.TryUnsubscribe<CutsceneSignal>(OnCutscene);
    }
}
