/*
 * Once the level manager reports activation, sets the Outline effect color to the one chosen for
 * the current difficulty. In the editor, OnValidate takes the attached Outline and records its
 * current color as the normal-level color.
 */
using Match3;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

[RequireComponent(typeof(Outline))]
public class LevelDifficultyOutlineColorChanger : MonoBehaviour
{
    [Inject]
    private LevelManager _levelManager;

    public Outline outline;
    public Color normalLevelColor;
    public Color hardLevelColor;
    public Color superHardLevelColor;

    private void OnValidate()
    {
        if (GetComponent<Outline>() != null)
        {
            outline = GetComponent<Outline>();
            // Overwritten on every validation, so the normal color always follows the outline's
            // current color in the editor.
            normalLevelColor = outline.effectColor;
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
                outline.effectColor = normalLevelColor;
                break;
            case LevelDifficultyType.HardLevel:
                outline.effectColor = hardLevelColor;
                break;
            case LevelDifficultyType.SuperHardLevel:
                outline.effectColor = superHardLevelColor;
                break;
            // Any other difficulty value keeps the current color.
            default:
                break;
        }
    }
}
