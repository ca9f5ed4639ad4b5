/*
 * When an Animator enters a state, disables the Animator if that state is named cullingStateName
 * and enables it for any other state.
 */
using FluxCore.Adaptors;
using UnityEngine;

public class IdleCullingStateMachineBehaviour : StateMachineBehaviour
{
    public string cullingStateName;
    
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.enabled = !stateInfo.IsName(cullingStateName);
    }
}
