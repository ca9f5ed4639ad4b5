/*
 * Runs a screen transition by resizing a mask RectTransform and returns a promise that resolves
 * when the transition ends. Initialize must be called before StartSequence to set the mode and
 * durations. Hide shrinks the mask from 7500 square to zero, then optionally shows a localized
 * text tween before resolving. Reveal grows the mask back to full size, resolves, and destroys
 * toDestroy.
 */
using DG.Tweening;
using RSG;
using UnityEngine;

public class SomeTimeLaterTransEffect : MonoBehaviour
{
    public enum Mode
    {
        Hide,
        Reveal
    }

    public Transform mask;
    public Transform testFocusObject;
    public Transform textTweenContainer;
    public GameObject toDestroy;

    private Transform focusObject;
    private Mode mode;
    private float transitionDuration;
    private float textTweenDuration;

    /// <summary>
    /// Side length of the mask in the fully open state, and the start size for Hide.
    /// </summary>
    private const float maskMaxSize = 7500f;

    public void Initialize(Transform focus, Mode mode, float transitionDuration, float textTweenDuration)
    {
        this.focusObject = focus;
        this.mode = mode;
        this.transitionDuration = transitionDuration;
        this.textTweenDuration = textTweenDuration;
    }

    public IPromise StartSequence()
    {
        if (mode == Mode.Hide)
        {
            return StartHideSequence();
        }
        else if (mode == Mode.Reveal)
        {
            return StartRevealSequence();
        }

        // Fallback for a mode value outside the two enum members.
        return Promise.Resolved();
    }

    private IPromise StartHideSequence()
    {
        Promise promise = new Promise();

        mask.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(maskMaxSize, maskMaxSize);

        // The mask shrinks with a cubic ease-in over transitionDuration, and the rest runs in the
        // tween's completion callback.
        mask.transform.GetComponent<RectTransform>().DOSizeDelta(Vector2.zero, transitionDuration).SetEase(Ease.InCubic).OnComplete(() =>
        {
            // A text duration of zero resolves right after the shrink, with no text shown and this
            // object left active.
            if (textTweenDuration == 0f)
            {
                promise.Resolve();
                return;
            }

            // This object is hidden while the text plays; the text callback reactivates it and
            // hides the container again.
            gameObject.SetActive(false);
            textTweenContainer.gameObject.SetActive(true);

            var tweenObject = Instantiate(Resources.Load("Prefabs/Tween/SomeTimeLaterTween")) as GameObject;
            tweenObject.transform.SetParent(textTweenContainer);
            // Scale and position are reset after parenting so the text sits at the container's
            // origin at unit scale.
            tweenObject.transform.localScale = new Vector3(1f, 1f, 1f);
            tweenObject.transform.localPosition = Vector3.zero;

            var textFadeInOutComp = tweenObject.GetComponent<TextFadeInOutTweenComponent>();
            textFadeInOutComp.SetTween(com.calnero.localization.LocalizationManager.Instance.GetLocalizedString("ui.tween.sometimelater"), textTweenDuration, () =>
            {
                promise.Resolve();

                gameObject.SetActive(true);
                textTweenContainer.gameObject.SetActive(false);
            });
        });

        return promise;
    }

    private IPromise StartRevealSequence()
    {
        Promise promise = new Promise();

        mask.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(0f, 0f);

        // Same ease and duration as Hide, in reverse; toDestroy is destroyed only after the
        // promise resolves.
        mask.transform.GetComponent<RectTransform>().DOSizeDelta(new Vector2(maskMaxSize, maskMaxSize), transitionDuration).SetEase(Ease.InCubic).OnComplete(() =>
        {
            promise.Resolve();
            Object.Destroy(toDestroy);
        });

        return promise;
    }

    /// <summary>
    /// Context-menu tests use 1.5 seconds for both the mask and the text.
    /// </summary>
    [ContextMenu("TestHide")]
    private void TestHide()
    {
        Initialize(testFocusObject, Mode.Hide, 1.5f, 1.5f);
        StartSequence();
    }

    [ContextMenu("TestReveal")]
    private void TestReveal()
    {
        Initialize(testFocusObject, Mode.Reveal, 1.5f, 1.5f);
        StartSequence();
    }
    
    /// <summary>
    /// Scales a sprite to the orthographic camera's view. For example, orthographicSize 5 on a
    /// 1920x1080 screen gives a world height of 10 and a width of about 17.78. A sprite 2 units
    /// wide with fitToScreenWidth 1 gets x scale ≈ 8.89, and with 2 it fills half the width. A zero
    /// argument leaves that axis at scale 1.
    /// </summary>
    private void ResizeSpriteToScreen(GameObject theSprite, Camera theCamera, int fitToScreenWidth, int fitToScreenHeight)
    {
        SpriteRenderer sprite = theSprite.GetComponent<SpriteRenderer>();
        theSprite.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

        float width = sprite.sprite.bounds.size.x;
        float height = sprite.sprite.bounds.size.y;

        float worldScreenHeight = (float)(theCamera.orthographicSize * 2.0);
        float worldScreenWidth = worldScreenHeight / Screen.height * Screen.width;

        if (fitToScreenWidth != 0)
        {
            Vector2 xWidth = new Vector2(worldScreenWidth / width / fitToScreenWidth, theSprite.transform.localScale.y);
            theSprite.transform.localScale = xWidth;
        }
        if (fitToScreenHeight != 0)
        {
            Vector2 xHeight = new Vector2(theSprite.transform.localScale.x, worldScreenHeight / height / fitToScreenHeight);
            theSprite.transform.localScale = xHeight;
        }
    }
}
