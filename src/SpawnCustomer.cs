/*
 * Forces one customer group to spawn and completes at once, the same way in both the played and
 * the instant path.
 */
using UnityEngine;
using Zenject;

public class SpawnCustomer : CutsceneCommand
{
    [Inject] private CustomerManager _customerManager;

    public override void Execute()
    {
        ExecuteInstant();
    }

    public override void ExecuteInstant()
    {
        _customerManager.ForceSpawnCustomerGroup(true);
        Complete();
    }
}
