/*
 * Fades a Text in and then out again, then calls an optional callback and destroys its object.
 * SetTween must run before Start. Each half of the fade takes half the duration, so the default of
 * 2 s gives one second in and one second out.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class TextFadeInOutTweenComponent : MonoBehaviour
{
    private System.Action callback;
    private string text = "tween";
    private float duration = 2f;

    private void Start()
    {
        Text tc = GetComponent<Text>();
        tc.text = text;

        // The current color, opacity included, is kept as the fade-in target before the text is
        // made fully transparent.
        Color targetColor = new Color(tc.color.r, tc.color.g, tc.color.b, tc.color.a);

        tc.color = new Color(tc.color.r, tc.color.g, tc.color.b, 0);
        
        tc.DOColor(targetColor, duration / 2).OnComplete(() =>
        {
            targetColor = new Color(tc.color.r, tc.color.g, tc.color.b, 0);
            tc.DOColor(targetColor, duration / 2).OnComplete(() =>
            {
                if (callback != null)
                    callback();
               
                Destroy(gameObject);
            });
        });
    }

    public void SetTween(string text, float duration, System.Action callback)
    {
        this.text = text;
        this.duration = duration;
        this.callback = callback;
    }
}
