/*
 * Abstract base for an item's visual. Serialized references are exposed through properties whose
 * protected setters let subclasses fill them. Display, appear, disappear and selection behavior is
 * left to subclasses, with the animated calls returning promises for callers to chain on.
 * PreProcess binds the visual to its owning MapItemBase.
 */
using System.Collections.Generic;
using UnityEngine;
using RSG;

public abstract class ItemVisualBase : MonoBehaviour
{
    [SerializeField]
    private Vector3 _originalPosition;
    [SerializeField]
    private MapItemBase _item;
    [SerializeField]
    private GameObject _interactionGameObject;
    [SerializeField]
    private MapLocatorGroupComponent _locatorGroup;
    [SerializeField]
    private List<Collider> _visualColliders;

    public Vector3 OriginalPosition
    {
        get { return _originalPosition; }
        protected set { _originalPosition = value; }
    }

    public MapItemBase Item
    {
        get { return _item; }
    }

    public GameObject InteractionGameObject
    {
        get { return _interactionGameObject; }
        protected set { _interactionGameObject = value; }
    }

    public MapLocatorGroupComponent LocatorGroup
    {
        get { return _locatorGroup; }
        protected set { _locatorGroup = value; }
    }

    public List<Collider> VisualColliders
    {
        get { return _visualColliders; }
        protected set { _visualColliders = value; }
    }

    public abstract IPromise SetVisualState(bool visible, bool instant);

    public abstract IPromise Appear(float index);

    public abstract IPromise Disappear(float index);

    public abstract bool OnAnimationPrepare();

    public abstract void OnAnimationComplete();

    public abstract void EnterSelectionMode();

    public abstract void ExitSelectionMode();

    public virtual void PreProcess()
    {
        // Searches this object and then its ancestors, so the nearest MapItemBase wins; an
        // override that skips the base call leaves Item unassigned.
        _item = GetComponentInParent<MapItemBase>();
    }
}
