using System;
using UnityEngine;

/// <summary>
/// Sits on a popup animator's exit state and runs StateExit once when the animation leaves
/// that state.
/// </summary>
public class PopupExitState : StateMachineBehaviour
{
    public Action StateExit;

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        var callback = StateExit;
        StateExit = null;
        if (callback != null)
        {
            callback();
        }
    }
}
