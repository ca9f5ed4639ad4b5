/*
 * Tracks whether skin selection mode is active and announces every change with a
 * SkinSelectionSignal, which also reports whether a cutscene is running. Entering plays a sound
 * and takes a popup queue lock under the key "SkinSelection". Exiting releases the lock with that
 * same key, so the two calls must be paired.
 */
using Zenject;
using com.calnero.sounds;

public class SkinSelectionHelper 
{
	[Inject]
    private SignalBus _signalBus;

    [Inject]
    private SoundManager _soundManager;

    [Inject]
    private CutsceneManager _cutsceneManager;

    [Inject]
    private PopupManager _popupManager;

    private bool _isInSelectionMode;

    public void EnterSelection(){
        _isInSelectionMode = true;

        _soundManager.PlaySound("10", false);
        _popupManager.AddQueueLock("SkinSelection");

        // The cutscene state is read at the moment the signal fires, so subscribers get a snapshot
        // rather than a live value.
        _signalBus.Fire(new SkinSelectionSignal(_isInSelectionMode, _cutsceneManager.IsAnyCutsceneRunning()));
    }

    public void ExitSelection(){
        _isInSelectionMode = false;

        _popupManager.RemoveQueueLock("SkinSelection");

        _signalBus.Fire(new SkinSelectionSignal(_isInSelectionMode, _cutsceneManager.IsAnyCutsceneRunning()));
    }

    public bool IsInSelection()
    {
        return _isInSelectionMode;
    }
}

public class SkinSelectionSignal 
{
    public bool IsInSelectionMode;
    public bool IsCutscenePlaying;

    public SkinSelectionSignal(bool isInSelectionMode, bool isCutscenePlaying)
    {
        IsInSelectionMode = isInSelectionMode;
        IsCutscenePlaying = isCutscenePlaying;
    }
}
