/*
 * One row in a level selection list, showing a level's number, difficulty and max-level marker, or
 * a missing-level placeholder instead. Clicking a normal row loads that level and closes the
 * selection popup it was given.
 */
using Match3;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class LevelSelectionItem : MonoBehaviour
{
    private PopupManager PopupManager;
    
    private LevelInfo levelInfo;

    public TextMeshProUGUI text;

    public TextMeshProUGUI testGroupText;
    public TextMeshProUGUI difficultyText;
    public TextMeshProUGUI maxLevelText;

    public GameObject normalRoot;

    public GameObject missingLevelRoot;

    public Button button;

    /// <summary>
    /// Shows the placeholder layout; Init is not needed for a placeholder, so the button gets no
    /// listener here.
    /// </summary>
    public void SetMissingLevel()
    {
        normalRoot.SetActive(false); 
        missingLevelRoot.SetActive(true);
    }
    
    public void Init(LevelInfo levelInfo, PopupManager popupManager)
    {
        // Both roots are reset so that an item is always shown in its normal layout after Init.
        this.normalRoot.SetActive(true); 
        this.missingLevelRoot.SetActive(false);
        this.PopupManager = popupManager;
        
        this.levelInfo = levelInfo;
        text.text = levelInfo.levelNo.ToString();
        testGroupText.text = levelInfo.group.ToString();
        // The group text is filled but kept hidden.
        testGroupText.gameObject.SetActive(false);
        difficultyText.text = levelInfo.difficultyType.ToString();
        // The difficulty label appears only for levels whose type is not NormalLevel.
        difficultyText.gameObject.SetActive(levelInfo.difficultyType != LevelDifficultyType.NormalLevel);
        // Clearing first keeps repeated Init calls from stacking click handlers.
        button.onClick.RemoveAllListeners();
        button.onClick.AddListener(OnButtonClick);

        // Marks the row whose number equals the "MaxLevel" config value, which defaults to 0.
        maxLevelText.gameObject.SetActive(GameConfigurationManager.Instance.GetIntConfiguration("MaxLevel", 0) == levelInfo.levelNo);
    }

    private void OnButtonClick()
    {
        // The level is loaded before the multi-board check, and the popup is hidden last.
        ServiceProvider.Instance.LevelManager.LoadLevel(levelInfo.levelNo, levelInfo.type);
        if (BoardManager.Instance.IsMultipleBoard())
        {
            BoardManager.Instance.StartMultipleBoardAnimation(() => { });    
        }
        
        PopupManager.Hide<LevelSelectionPopup>(null);
    }
}
