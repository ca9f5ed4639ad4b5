/*
 * Debug marker for a map position: Awake hides its label and mesh and sets the label to the
 * object's name, and Show and Hide toggle both.
 */
using UnityEngine;

public class MapLocator : MonoBehaviour
{
    public TextMesh label;
    public MeshRenderer meshRenderer;

    void Awake()
    {
        this.label = GetComponentInChildren<TextMesh>();
        // Searches this object first, then its children, so this can find the TextMesh's own
        // MeshRenderer when nothing earlier has one.
        this.meshRenderer = GetComponentInChildren<MeshRenderer>();
        if (this.label != null)
        {
            this.label.gameObject.SetActive(false);
            this.label.text = this.gameObject.name;
            this.label.GetComponent<MeshRenderer>().sortingLayerName = "LocatorTexts";
        }
        if (this.meshRenderer != null)
        {
            this.meshRenderer.enabled = false;
        }
    }

    public void Show()
    {
        if (this.label != null)
        {
            this.label.gameObject.SetActive(true);
        }
        if (this.meshRenderer != null)
        {
            this.meshRenderer.enabled = true;
        }
    }

    public void Hide()
    {
        if (this.label != null)
        {
            this.label.gameObject.SetActive(false);
        }
        if (this.meshRenderer != null)
        {
            this.meshRenderer.enabled = false;
        }
    }
}
