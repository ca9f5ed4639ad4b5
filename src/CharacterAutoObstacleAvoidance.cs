/*
 * Turns off NavMesh obstacle avoidance while this trigger overlaps colliders from another
 * hierarchy and restores low-quality avoidance once none remain.
 */
using UnityEngine;
using UnityEngine.AI;
using NaughtyAttributes;

public class CharacterAutoObstacleAvoidance : MonoBehaviour
{
    [SerializeField, Required] private NavMeshAgent NavMeshAgent;
    [SerializeField, Required] private CapsuleCollider Collider;

    [ShowNonSerializedField] private int _nearCustomers;

    public void Validate()
    {
        NavMeshAgent = GetComponentInParent<NavMeshAgent>();
        Collider = GetComponent<CapsuleCollider>();
    }

    private void OnTriggerEnter(Collider other)
    {
        // Overlaps under the same grandparent transform as this object are not counted.
        if (other.gameObject.transform.parent.parent != transform.parent.parent)
        {
            _nearCustomers++;
        }

        if (_nearCustomers > 0)
        {
            NavMeshAgent.obstacleAvoidanceType = ObstacleAvoidanceType.NoObstacleAvoidance;
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.gameObject.transform.parent.parent != transform.parent.parent)
        {
            _nearCustomers--;
        }

        // Uses <= 0 so an unmatched exit still restores avoidance.
        if (_nearCustomers <= 0)
        {
            NavMeshAgent.obstacleAvoidanceType = ObstacleAvoidanceType.LowQualityObstacleAvoidance;
        }
    }
}
