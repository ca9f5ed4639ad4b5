/*
 * Plays a one-off Tip, Appear or Disappear animation on a SpriteItemVisual. AttachController wraps
 * either the Container child or all sprite renderers in a new child object. That wrapper carries
 * an Animator, an animation component and, except for Tip, a color setter, each pointed back at
 * this helper. AnimationCompleteEvent undoes this: it destroys the added parts, returns the
 * wrapped transforms to their recorded parent, resolves animPromise and removes the helper, so
 * each helper serves one animation.
 */
using UnityEngine;
using DG.Tweening;
using RSG;
using Zenject;
using com.calnero.sounds;

public class SpriteItemVisualAnimationHelper : MonoBehaviour
{

    [Inject] private SoundManager _soundManager;

    private SpriteItemVisual siv;
    private Transform container;
    private Transform containerParent;
    private Animator animator;
    private SpriteColorSetter spriteColorSetter;
    private SpriteItemVisualAnimationComponent animationComponent;

    /// <summary>
    /// Shared by all three animations and resolved only in AnimationCompleteEvent.
    /// </summary>
    public Promise animPromise = new Promise();

    public class Factory : PlaceholderFactory<GameObject, SpriteItemVisualAnimationHelper>
    {
    }

    void Awake()
    {

        siv = gameObject.GetComponent<SpriteItemVisual>();
        container = transform.Find("Container");

    }

    /// <summary>
    /// Fetches the component lazily in case this runs before Awake has cached it.
    /// </summary>
    SpriteItemVisual GetSpriteItemVisual()
    {
        if(siv == null)
        {
            siv = this.GetComponent<SpriteItemVisual>();
        }
        return siv;
    }

    /// <summary>
    /// Resolves the returned promise after a DOTween interval of the given seconds.
    /// </summary>
    public IPromise WaitFor(float time)
    {
        Promise promise = new Promise();
        DOTween.Sequence().AppendInterval(time).OnComplete(() => {
            promise.Resolve();
        });
        return promise;
    }

    [ContextMenu("AnimationCompleteEvent")]
    public void AnimationCompleteEvent()
    {
        Destroy(this.animator);
        Destroy(this.spriteColorSetter);
        Destroy(this.animationComponent);

        if (container != null)
        {
            // The wrapper is the container's current parent; moving the container out first keeps
            // it alive when the wrapper is destroyed.
            Transform temp = container.parent;
            container.SetParent(containerParent);

            Destroy(temp.gameObject);
        }
        else
        {
            Transform temp = GetSpriteItemVisual().SpriteRenderers[0].transform.parent;
            // Every renderer goes back to the single recorded parent, then the emptied wrapper is
            // destroyed.
            foreach(var a in GetSpriteItemVisual().SpriteRenderers)
            {
                a.transform.SetParent(containerParent);
            }
            Destroy(temp.gameObject);
        }
        animPromise.Resolve();
        Destroy(this);
    }

    enum AnimType
    {
        Tip,
        Appear,
        Disappear
    }

    [ContextMenu("Tip")]
    public IPromise Tip() {
        var animator = this.AttachController(AnimType.Tip);
        animator.Play("TipAnimation");
        return animPromise;
    }

    [ContextMenu("Appear")]
    public IPromise Appear()
    {
        var animator = this.AttachController(AnimType.Appear);
        // Only Appear plays a sound.
        this._soundManager.PlaySound("7", false);
        animator.Play("AppearAnimation");
        return animPromise;
    }

    [ContextMenu("Disappear")]
    public IPromise Disappear()
    {
        var animator = this.AttachController(AnimType.Disappear);
        animator.Play("DisappearAnimation");
        return animPromise;
    }

    Animator AttachController(AnimType animType)
    {
        if(container == null)
        {
            // Needs at least one renderer; that renderer's parent is recorded as the place all
            // renderers return to afterwards.
            SpriteRenderer firstRenderer = GetSpriteItemVisual().SpriteRenderers[0];
            containerParent = firstRenderer.transform.parent;
            GameObject containerGo = new GameObject();
            containerGo.transform.SetParent(this.transform);
            containerGo.transform.localPosition = Vector3.zero;
            foreach (var item in GetSpriteItemVisual().SpriteRenderers)
            {
                // SetParent keeps world positions, so the sprites stay in place while moving under
                // the wrapper.
                item.transform.SetParent(containerGo.transform);
            }
            this.animationComponent = containerGo.gameObject.AddComponent<SpriteItemVisualAnimationComponent>();
            // Tip gets no color setter, so spriteColorSetter is wired below only for the other two
            // animations.
            if (animType != AnimType.Tip) this.spriteColorSetter = containerGo.gameObject.AddComponent<SpriteColorSetter>();
            this.animator = containerGo.AddComponent<Animator>();

            var controller = Resources.Load("Animations/MapItemAnimations/itemAnimController");
            // The cast yields null if the loaded asset is missing or is not a
            // RuntimeAnimatorController.
            animator.runtimeAnimatorController = controller as RuntimeAnimatorController;
        }
        else
        {
            containerParent = container.transform.parent;
            GameObject containerGo = new GameObject();
            containerGo.transform.SetParent(this.transform);
            containerGo.transform.localPosition = Vector3.zero;
            // Only this branch rotates the wrapper, by 30 on X and -45 on Y; the container keeps
            // its world pose as it moves under the wrapper.
            containerGo.transform.Rotate(new Vector3(30, -45, 0));
            container.transform.SetParent(containerGo.transform);
            this.animationComponent = containerGo.gameObject.AddComponent<SpriteItemVisualAnimationComponent>();
            if (animType != AnimType.Tip) spriteColorSetter = containerGo.gameObject.AddComponent<SpriteColorSetter>();
            this.animator = containerGo.AddComponent<Animator>();

            var controller = Resources.Load("Animations/MapItemAnimations/itemAnimController");
            animator.runtimeAnimatorController = controller as RuntimeAnimatorController;
        }
        if (animType != AnimType.Tip) {
            spriteColorSetter.helper = this;
        }
        animationComponent.helper = this;
        return animator;
    }
}
