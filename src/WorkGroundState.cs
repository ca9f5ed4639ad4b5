/*
 * Adds nothing of its own; all behaviour comes from LoopableAnimationStateBehaviour.
 */
using UnityEngine;
using UnityEngine.AI;

public class WorkGroundState : LoopableAnimationStateBehaviour
{
	
}
