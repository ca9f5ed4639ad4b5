/*
 * Shows the current mock score level number. StartLevel opens the level entry popup if that level
 * is within the QA level count, and a no-level popup otherwise.
 */
using Match3;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class LevelTestPlayButton : MonoBehaviour
{
    [Inject] private PopupManager _popupManager;
    [Inject] private LevelManager _levelManager;
    [Inject] private MockScoreManager _mockScoreManager;

    public Text levelNoText;
    // Use this for initialization
    void Start ()
	{
	    levelNoText.text = _mockScoreManager.GetLevel().ToString();
	}

    public void StartLevel()
    {
        var maxLevel = _levelManager.GetLevelCount(LevelType.QA);
        var selectedLevel = _mockScoreManager.GetLevel();
        // Level numbers up to the count pass: with 40 QA levels, level 40 opens and level 41 shows
        // NoLevelPopup.
        if (selectedLevel <= maxLevel)
        {
            _popupManager.Show<LevelEnterPopup>().Init(false);
        }
        else
        {
            _popupManager.Show<NoLevelPopup>();
        }
    }
}
