/*
 * Adds an optional timer to the base state. After SetDuration, the next entry starts a coroutine
 * that sets the Stop trigger once Duration has passed; without a timer, the state runs until Exit
 * sets Stop.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LoopableAnimationStateBehaviour : GenericAnimationStateBehaviour
{
    private string ExitParameter = "Stop";

    public float Duration;

    protected bool _timed;
    private Coroutine _routine;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo animatorStateInfo, int layerIndex)
    {
        base.OnStateEnter(animator, animatorStateInfo, layerIndex);

        if (_timed)
        {
            // The coroutine runs on the Character because a StateMachineBehaviour cannot start
            // coroutines.
            _routine = Character.StartCoroutine(Loop());
        }
    }

    /// <summary>
    /// Arms the timer for the next entry only, since Loop and Exit both clear _timed; e.g.
    /// SetDuration(5) followed by an entry fires Stop 5 seconds later.
    /// </summary>
    public void SetDuration(float duration)
    {
        Duration = duration;
        _timed = true;
    }

    protected virtual IEnumerator Loop()
    {
        yield return new WaitForSeconds(Duration);
        Debug.Log(Character + " timed animation finish.");
        Animator.SetTrigger(ExitParameter);
        _timed = false;
    }

    public void Exit()
    {
        if (!_timed)
        {
            Animator.SetTrigger(ExitParameter);
        }
        else
        {
            // A running timer is cancelled without setting Stop.
            Character.StopCoroutine(_routine);
            Debug.Log("You canceled a timed animation.");
        }
        _timed = false;
    }
}
