/*
 * Loopable clap state that plays sound "15" after the base entry handling.
 */
using UnityEngine;

public class ClapState : LoopableAnimationStateBehaviour
{
    public override void OnStateEnter(Animator animator, AnimatorStateInfo animatorStateInfo, int layerIndex)
    {
        base.OnStateEnter(animator, animatorStateInfo, layerIndex);
        Character.PlaySound("15");
    }
}
