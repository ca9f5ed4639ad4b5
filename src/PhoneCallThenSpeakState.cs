/*
 * At entry, hands its duration and finish callback on to the PhoneSpeakingState on the same
 * animator, so the callback fires when that speaking state exits.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PhoneCallThenSpeakState : LoopableAnimationStateBehaviour
{
    public override void OnStateEnter(Animator animator, AnimatorStateInfo animatorStateInfo, int layerIndex)
    {
        base.OnStateEnter(animator, animatorStateInfo, layerIndex);
        PhoneSpeakingState speakState = animator.GetBehaviour<PhoneSpeakingState>();
        speakState.SetDuration(Duration);
        speakState.FinishCallback = FinishCallback;

        // Cleared so that exiting this state does not run the callback.
        FinishCallback = null;
    }

    /// <summary>
    /// Does nothing, so a timed entry here never sets Stop itself.
    /// </summary>
    protected override IEnumerator Loop()
    {
        yield return null;
    }
}
