/*
 * Once the level manager reports activation, swaps the image's sprite to the one set for the
 * current difficulty. In the editor, OnValidate takes the attached Image and records its current
 * sprite as the normal-level sprite.
 */
using Match3;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

[RequireComponent(typeof(Image))]
public class LevelDifficultyImageChanger : MonoBehaviour
{
    [Inject]
    private LevelManager _levelManager;

    public Image image;
    public Sprite normalLevelSprite;
    public Sprite hardLevelSprite;
    public Sprite superHardLevelSprite;

    private void OnValidate()
    {
        if (GetComponent<Image>() != null)
        {
            image = GetComponent<Image>();
            // Overwritten on every validation, so the normal sprite always follows whatever sprite
            // the image currently has in the editor.
            normalLevelSprite = image.sprite;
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
                image.sprite = normalLevelSprite;
                break;
            case LevelDifficultyType.HardLevel:
                image.sprite = hardLevelSprite;
                break;
            case LevelDifficultyType.SuperHardLevel:
                image.sprite = superHardLevelSprite;
                break;
            // Any other difficulty value leaves the sprite as it is.
            default:
                break;
        }
    }
}
