/*
 * Each frame places this object at Target's world position plus Offset; with no Target it keeps
 * its position.
 */
using UnityEngine;

public class FollowGameObject : MonoBehaviour
{
    public Transform Target;
    public Vector3 Offset;
    private Transform _selfTransform;

    protected void Awake()
    {
        _selfTransform = transform;
    }

    protected void Update()
    {
        if (Target == null)
            return;
        _selfTransform.position = Target.position + Offset;
    }
}
