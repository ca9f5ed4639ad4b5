/*
 * Builds and animates the goal list shown before a level starts. Init replaces the layout's
 * children with one item per master-type target of the level about to load. Show and Hide slide
 * the panel vertically between a 1000 offset and zero over half a second.
 */
using DG.Tweening;
using Match3;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class LevelGoalsStartPanel : MonoBehaviour
{
    [Inject] private LevelManager _levelManager;
    public LayoutGroup layout;

    public LevelGoalItem goalPrefab;

    public void Init()
    {
        // Clears items from any earlier Init so repeated calls do not stack rows; Unity's Destroy
        // runs at frame end, so old and new children coexist until then.
        foreach (var trans in layout.transform)
        {
            Transform transform = (Transform) trans;
            Destroy(transform.gameObject);
        }
        
        foreach (TargetData targetData in _levelManager.GetTargetsFor(_levelManager.GetLevelToLoad(),LevelType.Master))
        {
            LevelGoalItem item = Instantiate(goalPrefab, Vector3.zero, Quaternion.identity, layout.transform);
            item.Init(targetData);
        }
    }

    public void Show()
    {
        RectTransform rectTransform = GetComponent<RectTransform>();
        rectTransform.anchoredPosition = new Vector2(0, 1000f);
        rectTransform.DOAnchorPosY(0, .5f).SetEase(Ease.OutBack);
    }    
    
    public void Hide()
    {
        RectTransform rectTransform = GetComponent<RectTransform>();
        rectTransform.anchoredPosition = new Vector2(0, 0);
        rectTransform.DOAnchorPosY(1000f, .5f).SetEase(Ease.InBack);
    }
}
