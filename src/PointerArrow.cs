using DG.Tweening;
using UnityEngine;

/// <summary>
/// A bouncing arrow that points at a UI element, placed on the element: pointing Down it sits
/// above the element, pointing Up below it, offset further by the given distance.
/// </summary>
public class PointerArrow : MonoBehaviour
{
    public const string PrefabPath = "Prefabs/MainUI/PointerArrow";
    private const float Bounce = 25f;
    private const float BounceDuration = 0.5f;

    public enum Direction
    {
        Up,
        Down
    }

    public static PointerArrow AddArrow(RectTransform target, Direction direction, float offset = 0f)
    {
        var prefab = Resources.Load<GameObject>(PrefabPath);
        var arrowObject = prefab != null ? Instantiate(prefab, target) : new GameObject("PointerArrow", typeof(RectTransform));
        arrowObject.transform.SetParent(target, false);

        var arrow = arrowObject.GetComponent<PointerArrow>() ?? arrowObject.AddComponent<PointerArrow>();
        arrow.Place(target, direction, offset);
        return arrow;
    }

    private void Place(RectTransform target, Direction direction, float offset)
    {
        var rectTransform = (RectTransform)transform;
        float sign = direction == Direction.Down ? 1f : -1f;
        float distance = target.rect.height / 2f + offset;

        rectTransform.anchoredPosition = new Vector2(0f, sign * distance);
        rectTransform.localEulerAngles = new Vector3(0f, 0f, direction == Direction.Down ? 0f : 180f);
        rectTransform.DOAnchorPosY(-sign * Bounce, BounceDuration).SetRelative().SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
    }

    private void OnDestroy()
    {
        transform.DOKill();
    }
}
