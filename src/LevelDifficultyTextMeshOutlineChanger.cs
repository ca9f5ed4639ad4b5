/*
 * Once the level manager reports activation, swaps the font material of a TextMeshPro text to the
 * one chosen for the current difficulty. Unlike the color changers, it has no editor hook, so
 * every field must be assigned by hand.
 */
using Match3;
using TMPro;
using UnityEngine;
using Zenject;

[RequireComponent(typeof(TextMeshProUGUI))]
public class LevelDifficultyTextMeshOutlineChanger : MonoBehaviour
{
    [Inject]
    private LevelManager _levelManager;

    public TextMeshProUGUI outline;
    public Material normalLevelMaterial;
    public Material hardLevelMaterial;
    public Material superHardLevelMaterial;

    private void Start()
    {
        StartCoroutine(_levelManager.WaitForActivation(Check));
    }

    private void Check()
    {
        switch (LevelDifficultyUtils.GetActiveLevelDifficulty())
        {
            case LevelDifficultyType.NormalLevel:
                // fontSharedMaterial uses the given material asset itself rather than a per-object
                // instance.
                outline.fontSharedMaterial = normalLevelMaterial;
                break;
            case LevelDifficultyType.HardLevel:
                outline.fontSharedMaterial = hardLevelMaterial;
                break;
            case LevelDifficultyType.SuperHardLevel:
                outline.fontSharedMaterial = superHardLevelMaterial;
                break;
            default:
                // Any other difficulty value keeps the current material.
                break;
        }
    }
}
