/*
 * Once the level manager reports activation, sets each of three assigned objects active only if it
 * matches the current level difficulty. Unassigned objects are skipped, and a difficulty that
 * matches none leaves all three inactive.
 */
using Match3;
using UnityEngine;
using Zenject;

public class LevelDifficultyGameObjectEnabler : MonoBehaviour
{
    [Inject]
    private LevelManager _levelManager;

    public GameObject normalLevelObj;
    public GameObject hardLevelObj;
    public GameObject superHardLevelObj;

    private void OnValidate()
    {
    }

    private void Start()
    {
        // Check is handed to WaitForActivation and run as a coroutine, so the difficulty is read
        // after the level is active.
        StartCoroutine(_levelManager.WaitForActivation(Check));
    }

    private void Check()
    {
        LevelDifficultyType levelDifficultyType = LevelDifficultyUtils.GetActiveLevelDifficulty();
        if (normalLevelObj != null)
        {
            normalLevelObj.SetActive(levelDifficultyType == LevelDifficultyType.NormalLevel);
        }
        if (hardLevelObj != null)
        {
            hardLevelObj.SetActive(levelDifficultyType == LevelDifficultyType.HardLevel);
        }
        if (superHardLevelObj != null)
        {
            superHardLevelObj.SetActive(levelDifficultyType == LevelDifficultyType.SuperHardLevel);
        }
    }
}
