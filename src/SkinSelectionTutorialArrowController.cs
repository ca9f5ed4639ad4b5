/*
 * Tutorial arrow on a skin tile: ShowArrow fades it in over 0.25 seconds and bobs it 25 units down
 * and back forever; HideArrow fades it out.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class SkinSelectionTutorialArrowController : MonoBehaviour 
{ 
    public Image image;

    public void ShowArrow()
    {
        image.DOKill();
        image.DOFade(1f, 0.25f);

        image.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
        image.GetComponent<RectTransform>().DOKill();
        image.GetComponent<RectTransform>().DOAnchorPosY(-25f, 0.5f).SetEase(Ease.Linear).SetRelative().SetLoops(-1, LoopType.Yoyo);
    }

    public void HideArrow()
    {
        image.DOKill();
        image.DOFade(0f, 0.25f);
    }

    public void Clear()
    {
        HideArrow();
    }
}
