/*
 * Debug-style popup that lists every level of one level type, cycles the type, scrolls the list
 * and loads a level by typed number. Start builds the list from the level map's groups in order,
 * and TypeButtonClicked calls it again to rebuild after changing the type. Rows and direct loads
 * both hide this popup through its PopupManager.
 */
using System;
using System.Collections.Generic;
using Match3;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class LevelSelectionPopup : BasePopup
{
    [Inject]
    private LevelManager _levelManager;

    /// <summary>
    /// Holds only real level rows; missing-level placeholders are not added, so scroll steps are
    /// based on real rows.
    /// </summary>
    private List<LevelSelectionItem> items = new List<LevelSelectionItem>();
    public LevelSelectionItem LevelSelectionItemPrefab;
    public Transform itemRoot;
    public ScrollRect scrollRect;
    public TextMeshProUGUI typeText;
    public TMP_InputField levelNoInput;
    /// <summary>
    /// Each scroll click moves by scrollCount * 8 divided by the row count.
    /// </summary>
    private float scrollCount = 10f;

    private LevelType selectedLevelType;
    
    public override void PlayShowAnimation(Action callback = null)
    {
        callback?.Invoke();
    }

    public override void PlayHideAnimation(Action callback = null)
    {
        callback?.Invoke();
    }

    public void Start()
    {
        typeText.text = selectedLevelType.ToString();

        // Clears the rows from the previous build; Unity destroys these objects at the end of the
        // frame.
        foreach (Transform item in itemRoot)
        {
            Destroy(item.gameObject);    
        }
        
        items.Clear();

        // Tracks the last level number given a row, starting at 0.
        int currLevelNo = 0;
        
        foreach (var testGroupProb in _levelManager.levelMap.Get(selectedLevelType).map.Values)
        {
            foreach (var levelInfo in testGroupProb.list)
            {
                // For Master only, a jump of more than one adds a single placeholder, whatever the
                // gap size: after level 3, level 6 gets one placeholder, then its own row. With
                // currLevelNo at 0, a first level above 1 also gets one.
                if (levelInfo.levelNo - currLevelNo > 1 && selectedLevelType == LevelType.Master)
                {
                    LevelSelectionItem item = Instantiate<LevelSelectionItem>(LevelSelectionItemPrefab, itemRoot, false);
                    item.SetMissingLevel();
                }
                
                // A level number equal to the previous one is skipped, so duplicates get one row.
                if (levelInfo.levelNo - currLevelNo == 0)
                {
                    continue;
                }
                
                LevelSelectionItem levelSelectionItem =
                    Instantiate<LevelSelectionItem>(LevelSelectionItemPrefab, itemRoot, false);

                levelSelectionItem.Init(levelInfo, this.PopupManager);

                currLevelNo = levelInfo.levelNo;
                items.Add(levelSelectionItem);
            }
        }
    }

    public void ScrollToTopButtonClicked()
    {
        // With 40 rows the step is 80 / 40 = 2, so the clamp sends the view straight to the top;
        // with 160 rows it moves by 0.5.
        float scrollPercent = (scrollCount * 8) / items.Count;
        scrollRect.normalizedPosition = new Vector2(0,
            Mathf.Clamp(scrollRect.normalizedPosition.y + scrollPercent, 0, 1));
    }

    public void ScrollToBottomButtonClicked()
    {
        float scrollPercent = (scrollCount * 8) / items.Count;
        scrollRect.normalizedPosition = new Vector2(0,
            Mathf.Clamp(scrollRect.normalizedPosition.y - scrollPercent, 0, 1));
    }

    /// <summary>
    /// Cycles Master, Test, QA, then back to Master; any other value also goes to Master.
    /// </summary>
    public void TypeButtonClicked()
    {
        if (selectedLevelType == LevelType.Master)
        {
            selectedLevelType = LevelType.Test;
        }
        else if (selectedLevelType == LevelType.Test)
        {
            selectedLevelType = LevelType.QA;
        }
        else
        {
            selectedLevelType = LevelType.Master;
        }

        Start();
    }

    public void LevelNoButtonClicked()
    {
        int selectedLevelNo = 0;

        // If parsing fails, the out value is 0, so the check below skips the load.
        int.TryParse(levelNoInput.text, out selectedLevelNo);

        if (selectedLevelNo > 0)
        {
            // Loads using the currently selected level type, not always Master.
            _levelManager.LoadLevel(selectedLevelNo, selectedLevelType);
            if (BoardManager.Instance.IsMultipleBoard())
            {
                BoardManager.Instance.StartMultipleBoardAnimation(() => { });    
            }
            
            PopupManager.Hide<LevelSelectionPopup>(null);
        }
    }

    public void CloseButtonClicked()
    {
        PopupManager.Hide<LevelSelectionPopup>(null);
    }
}
