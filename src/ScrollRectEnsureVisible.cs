using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Scrolls its scroll view so that an item of the content comes to the middle of the view, as far
/// as the content allows.
/// </summary>
public class ScrollRectEnsureVisible : MonoBehaviour
{
    [SerializeField] private ScrollRect ScrollRect;

    public void CenterOnItem(RectTransform item)
    {
        if (ScrollRect == null)
        {
            ScrollRect = GetComponent<ScrollRect>();
        }

        var content = ScrollRect.content;
        var viewport = ScrollRect.viewport != null ? ScrollRect.viewport : (RectTransform)ScrollRect.transform;

        // Position of the item's centre within the content, measured from the content's top-left.
        Vector3 itemCenter = content.InverseTransformPoint(item.TransformPoint(item.rect.center));
        float x = itemCenter.x - content.rect.xMin;
        float y = content.rect.yMax - itemCenter.y;

        float scrollableWidth = content.rect.width - viewport.rect.width;
        float scrollableHeight = content.rect.height - viewport.rect.height;

        if (ScrollRect.horizontal && scrollableWidth > 0f)
        {
            ScrollRect.horizontalNormalizedPosition = Mathf.Clamp01((x - viewport.rect.width / 2f) / scrollableWidth);
        }

        if (ScrollRect.vertical && scrollableHeight > 0f)
        {
            ScrollRect.verticalNormalizedPosition = 1f - Mathf.Clamp01((y - viewport.rect.height / 2f) / scrollableHeight);
        }
    }
}
