/*
 * Loopable state that the Stop trigger ends, either when its timer runs out or through Exit.
 */
using UnityEngine;

public class SitPlayTablet : LoopableAnimationStateBehaviour
{
}
