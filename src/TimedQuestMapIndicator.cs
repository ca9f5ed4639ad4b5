/*
 * Map marker that shows a countdown or a completed badge for one timed task. SetTask stores the
 * task and redraws at once. Afterwards, the quest manager's timed-completion event, subscribed in
 * Start and removed in OnDestroy, triggers a redraw only when its id matches the stored task.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using com.calnero.core.objective;

public class TimedQuestMapIndicator : MonoBehaviour {

    #region Inject Properties

    [Inject]
    private ExtendedQuestManager _extendedQuestManager;

    #endregion

    #region Variables

    [SerializeField]
    protected GameObject Countdown;

    [SerializeField]
    protected GameObject Completed;

    private ActiveTask _activeTask;

    #endregion

    #region Unity Methods

    // Use this for initialization
    protected void Start ()
    {
	    _extendedQuestManager.OnTimedTaskComplete += OnTimedTaskComplete;
    }

    protected void OnDestroy()
    {
        _extendedQuestManager.OnTimedTaskComplete -= OnTimedTaskComplete;
    }

    #endregion

    #region Custom Methods

    public void SetTask(ActiveTask activeTask)
    {
        // Must be non-null, because Refresh reads its State straight away.
        _activeTask = activeTask;

        Refresh();
    }

    private void Refresh()
    {
        // TimedStarted shows only the countdown, TimedComplete shows only the badge, and any other
        // state hides both.
        switch(_activeTask.State)
        {
            case TaskState.TimedStarted:
                {
                    Countdown.SetActive(true);
                    Completed.SetActive(false);
                    break;
                }
            case TaskState.TimedComplete:
                {
                    Countdown.SetActive(false);
                    Completed.SetActive(true);
                    break;
                }
            default:
                {
                    Countdown.SetActive(false);
                    Completed.SetActive(false);
                    break;
                }
        }
    }

    private void OnTimedTaskComplete(int taskId)
    {
        // Events can arrive before SetTask, so a null task is ignored.
        if(_activeTask != null && _activeTask.TaskId == taskId)
        {
            Refresh();
        }
    }

    #endregion
}
