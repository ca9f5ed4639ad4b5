/*
 * Loopable state that the Stop trigger ends, timed through PhoneCallThenSpeakState or ended
 * through Exit.
 */
using UnityEngine;

public class PhoneSpeakingState : LoopableAnimationStateBehaviour
{
}
