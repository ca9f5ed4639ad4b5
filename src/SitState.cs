/*
 * Sitting state that, for customers only, sets a random variation trigger at random intervals for
 * as long as the state lasts.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SitState : GenericAnimationStateBehaviour
{
    private CustomerAI _customerAi;

    private List<string> _sitVariationTriggers = new List<string>();

    private Coroutine _randomActionRoutine;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo animatorStateInfo, int layerIndex)
    {
        base.OnStateEnter(animator, animatorStateInfo, layerIndex);

        _customerAi = Character.GetComponent<CustomerAI>();

        if (_customerAi != null)
        {
            // Weighted pick list: with a dish and a group it holds six entries, giving SitEat 3 in
            // 6, Speak 2 in 6 and SitHandRaise 1 in 6.
            _sitVariationTriggers.Clear();

            if (_customerAi.HasDish())
            {
                _sitVariationTriggers.Add("SitEat");
                _sitVariationTriggers.Add("SitEat");
                _sitVariationTriggers.Add("SitEat");
            }

            if (_customerAi.IsInGroup())
            {
                _sitVariationTriggers.Add("Speak");
                _sitVariationTriggers.Add("Speak");
            }

            // Always added, so the list is never empty and the loop below runs until it is
            // stopped.
            _sitVariationTriggers.Add("SitHandRaise");

            _randomActionRoutine = Character.StartCoroutine(DoRandomSitingAction());
        }
    }

    private IEnumerator DoRandomSitingAction()
    {
        while (_sitVariationTriggers.Count > 0)
        {
            // Integer Random.Range excludes 30, so waits are 5 to 29 seconds.
            yield return new WaitForSeconds(Random.Range(5, 30));
            Animator.SetTrigger(_sitVariationTriggers.GetRandomElement());
        }
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo animatorStateInfo, int layerIndex)
    {
        base.OnStateExit(animator, animatorStateInfo, layerIndex);

        // Stops the loop on exit; non-customers never start one.
        if (_randomActionRoutine != null)
        {
            Character.StopCoroutine(_randomActionRoutine);
        }
    }
}
