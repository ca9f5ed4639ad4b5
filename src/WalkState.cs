/*
 * Animator state that moves a Character along its NavMeshAgent path and shows only the listed
 * items on entry.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class WalkState : StateMachineBehaviour
{
	public Character _character;
	public NavMeshAgent _agent;
	public List<int> RequiredItems;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo animatorStateInfo, int layerIndex)
	{
		// Components are fetched once and cached on the first entry.
		if (!_character)
		{
			_character = animator.GetComponent<Character>();
		}

		if (!_agent)
		{
			_agent = animator.GetComponent<NavMeshAgent>();
		}

		_agent.isStopped = false;
		
		var ItemController = animator.GetComponent<CharacterRendererController>();
		ItemController.HideAll();
		RequiredItems.ForEach(i =>
		{
			ItemController.ShowItem(i);
		});
	}

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo animatorStateInfo, int layerIndex)
    {
	    if (_agent.enabled)
	    {
		    if (!_agent.isStopped)
		    {
			    // Stopping distance scales with time scale, e.g. 2 gives 0.2, so faster play stops
			    // farther from the target.
			    _agent.stoppingDistance = Time.timeScale / 10f;

			    // Moves while farther than the stopping distance; otherwise it stops if a finished
			    // path exists, waits if a path is pending, and else logs an error and stops.
			    if (_agent.remainingDistance - _agent.stoppingDistance > 0)
			    {
				    _character.Move(_agent.desiredVelocity);
			    }
			    else if (_agent.hasPath && !_agent.pathPending)
			    {
				    _character.Stop();
			    }
			    else if (_agent.pathPending)
			    {
				    Debug.Log(_agent + " path pending.");
			    }
			    else
			    {
				    Debug.LogError(_agent + " path terminated early.");
				    _character.Stop();
			    }
		    }
	    }
    }
}
