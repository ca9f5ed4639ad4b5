/*
 * Floats a Text upwards by yShift world units while fading its alpha to zero, both over the same
 * duration, and destroys the object when the move ends. SetTween must be called before Start.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class TextTweenComponent : MonoBehaviour
{
    private string text = "tween";
    private int yShift = 100;
    private float duration = 0.5f;

	private void Start ()
	{
	    Text tc = GetComponent<Text>();
        tc.text = text;

	    RectTransform rt = transform.GetComponent<RectTransform>();

        rt.DOMoveY(rt.position.y + yShift, duration).OnComplete(()=>
        {
            Destroy(gameObject);
        });
        
        Color targetColor = tc.color;
        targetColor.a = 0;

	    tc.DOColor(targetColor, duration);
	}

    public void SetTween(string text, int yShift, float duration)
    {
        this.text = text;
        this.yShift = yShift;
        this.duration = duration;
    }
}
