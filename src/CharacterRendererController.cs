/*
 * Toggles optional item meshes on a character: HideAll disables every item renderer, ShowItem
 * enables one by index, and Validate picks the main body renderer.
 */
using System.Collections.Generic;
using System.Linq;
using NaughtyAttributes;
using UnityEngine;

public class CharacterRendererController : MonoBehaviour
{
    [SerializeField] public SkinnedMeshRenderer MainRenderer;
    [SerializeField, ReorderableList] public List<SkinnedMeshRenderer> Items = new List<SkinnedMeshRenderer>();

    public void Validate()
    {
        HideAll();
        // After items are hidden, the first still-enabled skinned renderer in the hierarchy is
        // taken; null if none.
        MainRenderer = GetComponentsInChildren<SkinnedMeshRenderer>().ToList().Find(
            renderer =>
            {
                return renderer.enabled;
            });
    }

    public void ShowItem(int index)
    {
        // An index past the end only logs a warning.
        if (index < Items.Count)
        {
            Items[index].enabled = true;
        }
        else
        {
            Debug.LogWarning(name + " doesn't have item index: " + index);
        }
    }

    public void HideAll()
    {
        Items.ForEach(i => { i.enabled = false; });
    }
}
