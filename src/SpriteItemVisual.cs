/*
 * Sprite-based visual for a map item. PreProcess gathers the object's sprite renderers, dish
 * locators, colliders and locator group. Start loads each renderer's sprite from an atlas group
 * chosen by whether the item's area is unlocked, and OnDestroy releases them. Show and hide fade
 * all sprites together and resolve a promise; Appear and Disappear run staggered animations
 * through an injected helper.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using RSG;
using UnityEngine;
using Zenject;

public class SpriteItemVisual : ItemVisualBase
{
    [Inject] private AtlasManager _atlasManager;

    [Inject] private SpriteItemVisualAnimationHelper.Factory _animationFactory;

    /// <summary>
    /// The last fade sequence; SetVisualState completes it before building another so two fades
    /// never drive the same renderers.
    /// </summary>
    private Sequence _activeSequence;

    private bool _isAnimating;

    [SerializeField] private List<SpriteRenderer> _spriteRenderers = new List<SpriteRenderer>();
    [SerializeField] private List<ItemDishLocator> _dishLocators = new List<ItemDishLocator>();
    /// <summary>
    /// Original parent of the dish locator at the same index; the two lists are filled together and
    /// must stay aligned for OnAnimationComplete.
    /// </summary>
    [SerializeField] private List<Transform> _dishLocatorParents = new List<Transform>();

    public List<string> SpritePaths = new List<string>();
    public List<SpriteRenderer> SpriteRenderers => _spriteRenderers;

    private void Start()
    {
        LoadAsset();
    }

    private void OnDestroy()
    {
        UnloadAssets();
    }

    private void LoadAsset()
    {
        // SpritePaths is indexed in step with _spriteRenderers, so once it is non-empty it needs
        // at least as many entries as there are renderers.
        if (SpritePaths.Count > 0)
        {
            var j = 0;
            foreach (var renderer in _spriteRenderers)
            {
                _atlasManager.SetSprite(renderer,
                    new AtlasManager.SpritePath()
                        { atlasGroup = Item.Area.IsUnlocked ? "Nice" : "Messy", spritePath = SpritePaths[j] });
                j++;
            }
        }
    }

    private void UnloadAssets()
    {
        if (SpritePaths.Count > 0)
        {
            foreach (var renderer in _spriteRenderers)
            {
                _atlasManager.ReleaseReference(renderer);
            }
        }
    }

    public override IPromise SetVisualState(bool visible, bool instant)
    {
        var visualPromise = new Promise();
        // Colliders and the locator group switch immediately, before the fade. Showing fades over
        // 0.5 s, hiding over 0.15 s, and instant uses 0 s.
        SetBoxCollidersState(visible);
        SetMapLocatorGroupState(visible);

        var targetAlpha = visible ? 1f : 0f;
        var animDuration = instant ? 0f : (visible ? 0.5f : 0.15f);

        // Completing the running fade jumps it to its end values and fires its OnComplete, so the
        // earlier promise resolves before the new fade starts.
        if (_activeSequence != null && !_activeSequence.IsComplete())
        {
            _activeSequence.Complete();
        }

        _activeSequence = DOTween.Sequence();
        foreach (var renderer in _spriteRenderers)
        {
            _activeSequence.Join(renderer.DOFade(targetAlpha, animDuration));
        }

        _activeSequence.OnComplete(() => { visualPromise.Resolve(); });

        return visualPromise;
    }

    public override IPromise Appear(float index)
    {
        SetAllRenderersAlpha(0f);

        var animHelper = _animationFactory.Create(gameObject);
        // The delay grows with index: index 0 waits 0.1 s and index 2 waits 0.3 s. Alpha is zeroed
        // first so the item stays invisible during the wait.
        animHelper.WaitFor((index + 1f) * 0.1f).Then(() => { animHelper.Appear(); });

        return animHelper.animPromise;
    }

    public override IPromise Disappear(float index)
    {
        var animHelper = _animationFactory.Create(gameObject);
        // The step here is 0.15 s, so index 2 waits 0.45 s; the object is deactivated only after
        // the disappear animation resolves.
        animHelper.WaitFor((index + 1f) * 0.15f).Then(() =>
        {
            animHelper.Disappear().Then(() => { gameObject.SetActive(false); });
        });

        return animHelper.animPromise;
    }

    private void SetAllRenderersAlpha(float value)
    {
        foreach (var renderer in _spriteRenderers)
        {
            SetAlpha(renderer, value);
        }
    }

    private void SetAlpha(SpriteRenderer renderer, float value)
    {
        var color = renderer.color;
        color.a = value;
        renderer.color = color;
    }

    private void SetBoxCollidersState(bool isEnabled)
    {
        foreach (var col in VisualColliders)
        {
            col.gameObject.SetActive(isEnabled);
        }
    }

    private void SetMapLocatorGroupState(bool isEnabled)
    {
        if (LocatorGroup != null)
        {
            LocatorGroup.SetVisible(isEnabled);
            LocatorGroup.gameObject.SetActive(isEnabled);
        }
    }

    public override void EnterSelectionMode()
    {
    }

    public override void ExitSelectionMode()
    {
        DOTween.Kill(_spriteRenderers);
    }

    public override bool OnAnimationPrepare()
    {
        // Returning true reports that an animation is already under way; false comes back only on
        // the call that did the reparenting.
        if (_isAnimating)
        {
            return true;
        }

        _isAnimating = true;

        foreach (var dishLocator in _dishLocators)
        {
            dishLocator.transform.SetParent(InteractionGameObject.transform, true);
        }

        return false;
    }

    public override void OnAnimationComplete()
    {
        for (var i = 0; i < _dishLocators.Count; i++)
        {
            _dishLocators[i].transform.SetParent(_dishLocatorParents[i]);
        }

        _isAnimating = false;
    }

    public override void PreProcess()
    {
        base.PreProcess();

        var container = gameObject.transform.Find("Container");
        // A child named Container becomes the animated object when present; otherwise the item's
        // own object is used.
        InteractionGameObject = container != null ? container.gameObject : gameObject;
        OriginalPosition = InteractionGameObject.transform.position;

        PreProcessRenderers();
        PreProcessInteraction();
    }

    private void PreProcessRenderers()
    {
        var renderers = gameObject.GetComponentsInChildren<SpriteRenderer>(true);
        foreach (var renderer in renderers)
        {
            // Destroying an inactive object also destroys renderers on its children that are still
            // in this array, and those then compare equal to null.
            if (renderer == null)
            {
                continue;
            }

            if (renderer.gameObject.activeSelf)
            {
                // Active renderers with no sprite and no ItemDishLocator go into neither list.
                if (renderer.sprite != null || renderer.gameObject.GetComponent<ItemDishLocator>() != null)
                {
                    var c = renderer.gameObject.GetComponent<ItemDishLocator>();
                    if (c == null)
                    {
                        _spriteRenderers.Add(renderer);
                    }
                    else
                    {
                        _dishLocators.Add(c);
                        _dishLocatorParents.Add(c.transform.parent);
                    }
                }
            }
            else
            {
                // Renderers on inactive objects are removed from the item rather than kept hidden.
                DestroyImmediate(renderer.gameObject);
            }
        }

        // Dish locators take the sorting layer of the first collected sprite renderer.
        if (SpriteRenderers.Count > 0 && _dishLocators.Count > 0)
        {
            var layer = SpriteRenderers[0].sortingLayerID;
            foreach (var dishLocator in _dishLocators)
            {
                dishLocator.SetLayer(layer);
            }
        }
    }

    private void PreProcessInteraction()
    {
        VisualColliders = gameObject.GetComponentsInChildren<Collider>(true).ToList();
        LocatorGroup = gameObject.GetComponentInChildren<MapLocatorGroupComponent>(true);
        if ((bool)LocatorGroup)
        {
            LocatorGroup.ItemVisual = this;
        }
    }
}
