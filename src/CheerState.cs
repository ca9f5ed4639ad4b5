/*
 * Animator state that plays sound "16" through the Character after the shared item setup.
 */
using UnityEngine;

public class CheerState : GenericAnimationStateBehaviour
{
    public override void OnStateEnter(Animator animator, AnimatorStateInfo animatorStateInfo, int layerIndex)
    {
        base.OnStateEnter(animator, animatorStateInfo, layerIndex);
        Character.PlaySound("16");
    }
}
