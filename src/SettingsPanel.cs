/*
 * Opens and closes the settings panel through its animator. It also toggles music and sound
 * effects on the injected SoundManager and refreshes their buttons. Escape or Exit leads to
 * AskOrExit: if a move has been used, time is paused, a LevelQuitPopup opens and user actions are
 * locked; otherwise the main scene loads. CanExit blocks exiting during a tutorial and when the
 * board is complete or failed.
 */
using com.calnero.managers.cheatManager;
using com.calnero.sounds;
using Match3;
using UnityEngine;
using UnityEngine.SceneManagement;
using Zenject;

public class SettingsPanel : MonoBehaviour
{
    [Inject] private PopupManager _popupManager;
    [Inject] private LoadingManager _loadingManager;
    [Inject] private SoundManager _soundManager;
    [Inject] private CheatManager _cheatManager;

    public Animator animator;
    public MusicButtonComponent MusicButtonComponent;
    public SoundButtonComponent SoundButtonComponent;
    public Animator ExitButtonAnimator;

    private bool isOpen;
    
    protected void Update()
    {
      // Escape only acts in the scene named "Match3Scene", not while loading, and not while the
      // quit popup is already open.
      if (Input.anyKeyDown && Input.GetKeyDown(KeyCode.Escape) && CanExit())
      {
        if (_loadingManager.IsLoading() == false)
        {
          if (SceneManager.GetActiveScene().name == "Match3Scene")
          {
            if (_popupManager.IsOpen<LevelQuitPopup>() == true)
              return;
            AskOrExit();
          }
        }
      }
    }

    public void SettingsButtonClick()
    {
        if (isOpen)
        {
            Close();
        }
        else
        {
            Open();
        }
    }

    private void Open()
    {
        animator.Play("Open", -1, 0);
        isOpen = true;
        MusicButtonComponent.Init(_soundManager.MusicEnable);
        SoundButtonComponent.Init(_soundManager.SoundEnable);
    }

    private void Close()
    {
        animator.Play("Close", -1, 0);
        isOpen = false;
    }

    public void MusicButtonClick()
    {
        // When cheats are allowed, any music tap also opens the debug UI.
        if (_cheatManager.CanCheat()) DebugManager.Instance.ShowDebugUI();

        // Pause or resume is chosen from the old value, before it is flipped and the button is
        // redrawn.
        if (_soundManager.MusicEnable) _soundManager.PauseBg();
        else _soundManager.ResumeBg();

        _soundManager.MusicEnable = !_soundManager.MusicEnable;
        MusicButtonComponent.Init(_soundManager.MusicEnable);
    }

    public void SoundButtonClick()
    {
        if (_soundManager.SoundEnable) _soundManager.MuteSfx();
        else _soundManager.UnMuteSfx();

        _soundManager.SoundEnable = !_soundManager.SoundEnable;
        SoundButtonComponent.Init(_soundManager.SoundEnable);
    }

    public void Exit()
    {
      if (CanExit() == true)
      {
        // The panel closes before the quit popup opens or the scene changes.
        Close();
        AskOrExit();
      }
    }

    private void AskOrExit()
    {
      if (LimitManager.Instance.AnyMoveUsed() == true)
      {
        // timeScale 0 freezes scaled time while the quit popup is shown.
        Time.timeScale = 0;
        var popup = _popupManager.Show<LevelQuitPopup>();
        popup.Init();
        StateManager.Instance.LockUserActions();
      }
      else
      {
        _loadingManager.LoadMainScene();
      }
    }
    
    private bool CanExit()
    {
      // Exit is refused during any tutorial and once the board is in the Complete or Fail state.
      return Match3TutorialManager.Instance.HasTutorial() == false
        && StateManager.Instance.state != BoardState.Complete 
        && StateManager.Instance.state != BoardState.Fail;
    }
}
