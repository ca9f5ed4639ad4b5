/*
 * Static helpers that change sprite sorting on a transform and its descendants.
 * ChangeAllLayerNames moves every SpriteRenderer it finds to one sorting layer and returns their
 * old layer names, which ApplyPreviousLayers later writes back. IncreaseAllSortingOrders shifts
 * sorting orders by a given amount.
 */
using System.Collections.Generic;
using UnityEngine;

public class SortingLayerUtils
{
    /// <summary>
    /// Changes sortingLayer on transform and its children
    /// </summary>
    /// <returns>list of controllers and it's previous layer names</returns>
    public static Dictionary<SpriteRenderer, string> ChangeAllLayerNames(Transform t, string name)
    {

        Dictionary<SpriteRenderer, string> previousLayers = new Dictionary<SpriteRenderer, string>();
        SpriteRenderer sr = t.GetComponent<SpriteRenderer>();
        if (sr != null)
        {
            previousLayers.Add(sr, sr.sortingLayerName);
            sr.sortingLayerName = name;
        }
        // GetComponentsInChildren also returns the renderer on t itself, so the ContainsKey check
        // skips it instead of adding it twice. Renderers on inactive objects are not included.
        SpriteRenderer[] children = t.GetComponentsInChildren<SpriteRenderer>();
        foreach (var child in children)
        {
            if (previousLayers.ContainsKey(child))
            {
                continue;
            }
            previousLayers.Add(child, child.sortingLayerName);
            child.sortingLayerName = name;
        }
        return previousLayers;
    }

    public static void ApplyPreviousLayers(Dictionary<SpriteRenderer, string> previousLayers)
    {
        foreach (var sr in previousLayers.Keys)
        {
            sr.sortingLayerName = previousLayers[sr];
        }
    }

    public static void IncreaseAllSortingOrders(Transform t, int amount)
    {


        SpriteRenderer sr = t.GetComponent<SpriteRenderer>();
        if (sr != null)
        {
            sr.sortingOrder += amount;
        }
        // Passing true also includes renderers on inactive children, unlike ChangeAllLayerNames.
        SpriteRenderer[] children = t.GetComponentsInChildren<SpriteRenderer>(true);
        foreach (var child in children)
        {
            child.sortingOrder += amount;
        }
    }
}
