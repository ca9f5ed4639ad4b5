/*
 * Animator state that adds nothing to GenericAnimationStateBehaviour's item setup and finish
 * callback.
 */
using UnityEngine;

public class SitHandRaiseState : GenericAnimationStateBehaviour
{
}
