/*
 * Plays the game unattended for testing, driven by one coroutine. Each pass waits out cutscenes
 * and closes popups, then opens the tasks popup and starts a random task. It then skips skin
 * selection and dialogs in the resulting cutscene, and can hand off to the Match-3 scene. Signal
 * handlers set the skin-selection and dialog flags that the cutscene loop polls. Stop ends the
 * coroutine and clears the static run flags.
 */
using System.Collections;
using com.calnero.managers.inventoryManager;
using UnityEngine;
using Zenject;
using UnityEngine.UI;
using System.Collections.Generic;
using com.calnero.managers.cheatManager;
using System;
using Random = UnityEngine.Random;

public class AutoPlayer : MonoBehaviour
{
    /// <summary>
    /// Static, so they carry across scene loads. RunAfterSceneLoad lets OnSceneReady start a run,
    /// and RunWithMatch3 sends the loop to the Match-3 scene.
    /// </summary>
    public static bool RunAfterSceneLoad;
    public static bool RunWithMatch3;

    [Inject] private PopupManager _popupManager;
    [Inject] private SignalBus _signalBus;
    [Inject] private CutsceneManager _cutsceneManager;
    [Inject] private CheatManager _cheatManager;
    [Inject] private LoadingManager _loadingManager;
    [Inject] private InventoryManager _inventoryManager;

    [SerializeField] private Button TaskButton;
    [SerializeField]
    private Button StopButton;

    private const float DialogTextWait = 2f;

    /// <summary>
    /// Set from the skin-selection and dialog signals; CutsceneCheck polls them to decide what to
    /// answer.
    /// </summary>
    private bool _skinSelection;
    private bool _dialog;

    private Coroutine _routine;

    /// <summary>
    /// The stop button starts hidden and Work shows it once a run begins.
    /// </summary>
    private void OnValidate()
    {
        StopButton.gameObject.SetActive(false);
    }

    private void Start()
    {
        StopButton.onClick.AddListener(Stop);
        
        _signalBus.Subscribe<MainSceneLoaderCompleteSignal>(OnSceneReady);
        _signalBus.Subscribe<SkinSelectionSignal>(OnSkinSelection);
        _signalBus.Subscribe<DialogSignal>(OnDialog);
    }

    private void Stop()
    {
        StopCoroutine(_routine);
        StopButton.gameObject.SetActive(false);
        
        RunAfterSceneLoad = false;
        RunWithMatch3 = false;
        Time.timeScale = 1;
        Debug.Log("AutoPlayer durduruldu.");
    }

    private void OnDestroy()
    {
        _signalBus.TryUnsubscribe<MainSceneLoaderCompleteSignal>(OnSceneReady);
        _signalBus.TryUnsubscribe<SkinSelectionSignal>(OnSkinSelection);
        _signalBus.TryUnsubscribe<DialogSignal>(OnDialog);
    }

    private void OnSceneReady(MainSceneLoaderCompleteSignal mainSceneLoaderCompleteSignal)
    {
        // Starts only when cheats are allowed and a run was requested.
        if(_cheatManager.CanCheat() && RunAfterSceneLoad)
            Run();
    }

    public void Run()
    {
        _routine = StartCoroutine(Work());
    }

    private IEnumerator Work()
    {
        StopButton.gameObject.SetActive(true);
        Debug.Log("AutoPlayer 2 saniye sonra başlayacak.");
        yield return new WaitForSeconds(2);

        while (true)
        {
            #region Cutscene & Popup Kontrol
            yield return CutsceneCheck("Pre");

            yield return PopupCheck();

            // In Match-3 mode, a zero inventory value for ExchangeType.Local id 2 moves the run to
            // the Match-3 scene and ends this coroutine.
            if (RunWithMatch3 && _inventoryManager.GetValue(ExchangeType.Local, 2) == 0)
            {
                _loadingManager.LoadMatch3Scene();
                yield break;
            }
            #endregion

            #region Task Oynatma
            Debug.Log("AutoPlayer Task popup açılıyor.");

            TaskButton.onClick.Invoke();

            yield return new WaitUntil(() => _popupManager.CurrentPopup is TasksPopup);
            Debug.Log("AutoPlayer Task popup açıldı.");

            TasksPopup tasksPopup = _popupManager.CurrentPopup as TasksPopup;

            Debug.Log("AutoPlayer Task popup animasyonları bekleniyor.");
            yield return new WaitUntil(() => tasksPopup.IsReady());

            Debug.Log("AutoPlayer TaskProgressReward var mı diye bakılıyor.");
            var taskProgressReward = false;
            // Reward popups get escape every 0.75 s. If any appeared, the pass restarts, so
            // cutscenes and popups are handled before the tasks popup is opened again.
            while (_popupManager.IsOpen<TaskProgressRewardPopup>())
            {
                taskProgressReward = true;
                Debug.Log("AutoPlayer TaskProgressReward kapanmasini bekliyor.");
                _popupManager.CurrentPopup.OnEscapePressed();
                yield return new WaitForSeconds(0.75f);
            }
            if (taskProgressReward)
            {
                continue;
            }

            Debug.Log("AutoPlayer Rastgele bir task oynatılacak.");
            
            // With no task left to play, the run stops.
            if (!tasksPopup.DoRandomTask())
            {
                Debug.Log("AutoPlayer Task bulunamadi.");
                Stop();
                yield break;
            }

            Debug.Log("AutoPlayer Task başlatıldı.");

            Debug.Log("AutoPlayer TaskPopupin kapanması bekleniyor.");
            yield return new WaitWhile(() => _popupManager.IsOpen<TasksPopup>());
            
            // Yield sürerken interleave cagıran requirement check olabiliyor
            yield return PopupCheck();
            
            Debug.Log("AutoPlayer Cutscene başlaması bekleniyor.");
            // The started task is expected to begin a cutscene; the loop waits until one is
            // running.
            yield return new WaitUntil(() => _cutsceneManager.IsAnyCutsceneRunning());
            #endregion

            #region Cutscene & Popup Kontrol
            yield return CutsceneCheck("Post");

            yield return PopupCheck();

            Debug.Log("AutoPlayer Cutscene bitti.");
            #endregion

            // In Match-3 mode only one task is played per run before the scene change.
            if (RunWithMatch3)
            {
                _loadingManager.LoadMatch3Scene();
                yield break;
            }
        }
    }

    /// <summary>
    /// Loops while any cutscene runs and returns at once if none is running. The prefix is spliced
    /// into the log, so "Pre" gives "AutoPlayer PreCutscene başladı.".
    /// </summary>
    private IEnumerator CutsceneCheck(string prefix)
    {
        Debug.Log("AutoPlayer {0}Cutscene başladı.".Replace("{0}",prefix));

        while (_cutsceneManager.IsAnyCutsceneRunning())
        {
            #region Skin Selection Skip
            if (_skinSelection) //skin selection skip
            {
                Debug.Log("AutoPlayer Skin selection tarafından durduruldu.");
                yield return new WaitForSeconds(0.2f);

                // Picks a random skin item, waits one frame, confirms, then waits for the signal
                // to clear the flag.
                var skinSelector = FindObjectOfType<SkinSelectionUIController>();
                skinSelector.skinItemControllerList.GetRandomElement().baseButton.onClick.Invoke();
                yield return null;
                skinSelector.confirmButton.onClick.Invoke();
                yield return new WaitWhile(()=>_skinSelection);

                Debug.Log("AutoPlayer Skin selection tamamlandı.");
            }
            #endregion
            #region Dialog Skip
            if (_dialog)
            {
                Debug.Log("AutoPlayer Dialog tarafından durduruldu.");
                // For each line, waits until the speech starts loading or the dialog ends, then
                // until loading finishes, then DialogTextWait seconds, and presses next.
                while (_dialog)
                {
                    Debug.Log("AutoPlayer Dialog text'in başlaması bekleniyor.");
                    yield return new WaitUntil(() => DialogWindow.Instance.Speech.isLoading || !_dialog);
                    if (!_dialog)
                        break;

                    Debug.Log("AutoPlayer Dialog text'in bitmesi bekleniyor.");
                    yield return new WaitWhile(() => DialogWindow.Instance.Speech.isLoading);
                    Debug.Log("AutoPlayer Dialog ek süre bekleniyor.");
                    yield return new WaitForSeconds(DialogTextWait);

                    Debug.Log("AutoPlayer Dialog geçildi.");
                    DialogWindow.Instance.NextButton.OnPointerDown(null);
                }
                Debug.Log("AutoPlayer Dialog tamamlandı.");
            }
            #endregion

            yield return null;
        }
    }

    /// <summary>
    /// Gives popups 2 s to appear, then presses escape on the current popup every 0.75 s until none
    /// is open.
    /// </summary>
    private IEnumerator PopupCheck()
    {
        Debug.Log("AutoPlayer Cutscene Öncesi popup cikacak mi bekliyor.");
        yield return new WaitForSeconds(2);

        while (_popupManager.IsAnyPopupOpen())
        {
            Debug.Log("AutoPlayer popupin kapanmasini bekliyor.");
            _popupManager.CurrentPopup.OnEscapePressed();
            yield return new WaitForSeconds(0.75f);
        }
    }

    private void OnSkinSelection(SkinSelectionSignal skinSelectionSignal)
    {
        _skinSelection = skinSelectionSignal.IsInSelectionMode;
    }

    private void OnDialog(DialogSignal dialogSignal)
    {
        _dialog = dialogSignal.IsStarted;
    }
}
