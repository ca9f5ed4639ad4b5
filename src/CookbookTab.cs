/*
 * Builds one cookbook entry per food, sorted by Order and flagged with whether it is unlocked,
 * then toggles between the list and a tip panel for the chosen food. If the tasks popup was opened
 * with a food to unlock, that entry plays its unlock animation.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class CookbookTab : MonoBehaviour
{
    [Inject] 
    private PopupManager popupManager;
    
    [Inject] 
    private FoodManager foodManager;
    
    [Inject]
    private LogManager _logManager;

    [Inject]
    private BadgeManager badgeManager;

    [SerializeField] 
    private CookbookItem CookbookItemPrefab;
    
    [SerializeField] 
    private ScrollRect ScrollRect;
    
    [SerializeField] 
    private ScrollRectEnsureVisible ScrollRectEnsureVisible;
    
    [SerializeField] 
    private TasksPopup TasksPopup;
    
    [SerializeField] 
    private CookbookTip CookbookTip;

    private List<CookbookItem> _items = new List<CookbookItem>();

    private void Start()
    {
        // Starts on the list view, whatever the scene left active.
        OnBackClick();

        foreach (var foodInfo in foodManager.GetFoods().OrderBy(f => f.Order))
        {
            var item = Instantiate(CookbookItemPrefab, ScrollRect.content, false);
            item.Init(foodInfo, foodManager.IsUnlocked(foodInfo.Id), ScrollRectEnsureVisible, TasksPopup, this);
            _items.Add(item);
        }

        // The popup's data carries the optional unlock id, and the matching item is found by food
        // Id among the items built above.
        var _data = TasksPopup.Data as TasksPopupData;
        if (_data.UnlockFoodId.HasValue)
        {
            _items.Find(item => item.Data.Id == _data.UnlockFoodId.Value).PlayUnlockAnimation();
        }
        badgeManager.ClearBadge("taskpopup.cookbook");
    }

    public void OnFoodClick(FoodInfo data)
    {
        CookbookTip.SetFoodData(data);
        CookbookTip.gameObject.SetActive(true);
        ScrollRect.gameObject.SetActive(false);
    }

    public void OnBackClick()
    {
        ScrollRect.gameObject.SetActive(true);
        CookbookTip.gameObject.SetActive(false);
    }

    /// <summary>
    /// Leaving the tab resets to the list, which is the same state Start sets up.
    /// </summary>
    private void OnDisable()
    {
        OnBackClick();
    }
}
