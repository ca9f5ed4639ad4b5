/*
 * Shows a food's table sprite on an initially hidden renderer while a character holds this dish
 * spot; Reserve sets the sprite and holder, Relase hides the sprite and clears the holder.
 */
using UnityEngine;
using Zenject;

[RequireComponent(typeof(BoxCollider), typeof(SpriteRenderer))]
public class ItemDishLocator : MonoBehaviour
{
    [Inject] private FoodManager _foodManager;

    private int _layerId = -1;
    private Character _character;
    private SpriteRenderer _spriteRenderer;

    void Awake()
    {
        _spriteRenderer = GetComponent<SpriteRenderer>();
        _spriteRenderer.sortingOrder = 100;
        _spriteRenderer.enabled = false;
        // The layer applies only if SetLayer ran before Awake with a positive id; the -1 default
        // and 0 leave it unchanged.
        if (_layerId > 0)
        {
            _spriteRenderer.sortingLayerID = _layerId;
        }
    }

    public void SetLayer(int layerId)
    {
        _layerId = layerId;
    }

    public bool IsReserved()
    {
        return _character != null;
    }

    /// <summary>
    /// There is no IsReserved check, so a second call replaces the sprite and holder.
    /// </summary>
    public void Reserve(Character character, FoodInfo food)
    {
        _spriteRenderer.sprite = _foodManager.GetTableSpriteOfFood(food);
        _spriteRenderer.enabled = true;
        _character = character;
    }

    public void Relase()
    {
        _spriteRenderer.enabled = false;
        _character = null;
    }
}
