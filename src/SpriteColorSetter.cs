/*
 * Each frame, pushes the color held by the sibling SpriteItemVisualAnimationComponent onto every
 * SpriteRenderer under this object, so one animated color tints the whole sprite hierarchy.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class SpriteColorSetter : MonoBehaviour
{
    public bool isEnabled;
    public SpriteItemVisualAnimationHelper helper;
    private List<SpriteRenderer> spriteRenderers = new List<SpriteRenderer>();

    private SpriteItemVisualAnimationComponent animationComponent;
    
	private void Awake()
    {
        animationComponent = gameObject.GetComponent<SpriteItemVisualAnimationComponent>();
        // Passing true includes inactive children, so renderers that are activated later are still
        // tinted.
        SpriteRenderer[] renderers = gameObject.GetComponentsInChildren<SpriteRenderer>(true);

        if (renderers != null && renderers.Length > 0)
        {
            spriteRenderers.AddRange(renderers);
        }
	}

    public void SetEnable(bool isEnabled)
    {
        this.isEnabled = isEnabled;
    }

    // Update is called once per frame
    void Update ()
    {
		if (!enabled)
		{
			return;
		}

        foreach (var sr in spriteRenderers)
        {
            sr.color = animationComponent.color;
        }
	}
}
