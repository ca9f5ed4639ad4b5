/*
 * Once the level manager reports activation, sets the TextMeshPro text color to the one chosen for
 * the current difficulty. In the editor, OnValidate takes the attached text and records its
 * current color as the normal-level color.
 */
using Match3;
using TMPro;
using UnityEngine;
using Zenject;

[RequireComponent(typeof(TextMeshProUGUI))]
public class LevelDifficultyTextColorChanger : MonoBehaviour
{
    [Inject]
    private LevelManager _levelManager;

    public TextMeshProUGUI text;
    public Color normalLevelColor;
    public Color hardLevelColor;
    public Color superHardLevelColor;

    private void OnValidate()
    {
        if (GetComponent<TextMeshProUGUI>() != null)
        {
            text = GetComponent<TextMeshProUGUI>();
            // Overwritten on every validation, so the normal color always follows the text's
            // current color in the editor.
            normalLevelColor = text.color;
        }
    }

    private void Start()
    {
        StartCoroutine(_levelManager.WaitForActivation(Check));
    }

    private void Check()
    {
        switch (LevelDifficultyUtils.GetActiveLevelDifficulty())
        {
            case LevelDifficultyType.NormalLevel:
                text.color = normalLevelColor;
                break;
            case LevelDifficultyType.HardLevel:
                text.color = hardLevelColor;
                break;
            case LevelDifficultyType.SuperHardLevel:
                text.color = superHardLevelColor;
                break;
            // Any other difficulty value keeps the current color.
            default:
                break;
        }
    }
}
