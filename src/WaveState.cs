/*
 * Adds nothing of its own; all behaviour comes from GenericAnimationStateBehaviour.
 */
using UnityEngine;
using UnityEngine.AI;

public class WaveState : GenericAnimationStateBehaviour
{
	
}
