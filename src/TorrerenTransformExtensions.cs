using UnityEngine;

/// <summary>
/// Transform helpers that change one coordinate and keep the others; callers bring them in with
/// "using static".
/// </summary>
public static class TorrerenTransformExtensions
{
    public static void SetPositionX(this Transform transform, float x)
    {
        var position = transform.position;
        position.x = x;
        transform.position = position;
    }

    public static void SetLocalPositionZ(this Transform transform, float z)
    {
        var position = transform.localPosition;
        position.z = z;
        transform.localPosition = position;
    }
}
