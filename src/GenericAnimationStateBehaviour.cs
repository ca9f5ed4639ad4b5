/*
 * Base for Animator state behaviours. On entering a state, it caches the Character and
 * CharacterRendererController from the animator's GameObject, hides all items and shows those
 * listed in RequiredItems. On leaving the state, it runs FinishCallback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GenericAnimationStateBehaviour : StateMachineBehaviour
{
    /// <summary>
    /// Item ids shown on entry after all items are hidden.
    /// </summary>
    public List<int> RequiredItems;
    /// <summary>
    /// Not cleared after it runs, so it runs on every exit until replaced.
    /// </summary>
    public Action FinishCallback;
    public string EnterParameter;

    protected Character Character;
    protected CharacterRendererController ItemController;
    protected Animator Animator;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo animatorStateInfo, int layerIndex)
    {
        // Components are looked up once and reused on later entries.
        if (!Character)
        {
            Character = animator.GetComponent<Character>();
        }

        if (!ItemController)
        {
            ItemController = animator.GetComponent<CharacterRendererController>();
        }

        ItemController.HideAll();
        RequiredItems.ForEach((i) =>
        {
            ItemController.ShowItem(i);
        });

        this.Animator = animator;
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        base.OnStateExit(animator, stateInfo, layerIndex);
        if (FinishCallback != null)
        {
            FinishCallback();
        }
    }
}
