using UnityEngine;

/// <summary>
/// Transform helpers that change one coordinate and keep the others, and name an object by its
/// path; some callers bring them in with "using static".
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

    public static void SetPositionY(this Transform transform, float y)
    {
        var position = transform.position;
        position.y = y;
        transform.position = position;
    }

    public static void SetAnchoredPositionY(this RectTransform transform, float y)
    {
        var position = transform.anchoredPosition;
        position.y = y;
        transform.anchoredPosition = position;
    }

    /// <summary>
    /// The names from the root down to this object, e.g. "Map/Area1/Table".
    /// </summary>
    public static string GetHierarchyPath(this Transform transform)
    {
        string path = transform.name;
        for (var parent = transform.parent; parent != null; parent = parent.parent)
        {
            path = parent.name + "/" + path;
        }

        return path;
    }
}
