/*
 * Returns the difficulty of the master level the player is on. Random mode is always normal.
 * Otherwise the level number comes from LevelManager.currentLevelNo when the match-3 scene
 * decides, or from MockScoreManager.GetLevel when it does not, clamped to the master level count.
 */
using Match3;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LevelDifficultyUtils
{
    public static LevelDifficultyType GetActiveLevelDifficulty()
    {
        if (ServiceProvider.Instance.LevelManager.IsRandomMode())
        {
            return LevelDifficultyType.NormalLevel;
        }

        // With one scene loaded the active scene's name decides; with several, the scene at index
        // 0 does.
        if (SceneManager.sceneCount == 1)
        {
            if (SceneManager.GetActiveScene().name == "Match3Scene")
            {
                // Math.Min caps the number: with 100 master levels, level 120 queries the
                // difficulty of level 100.
                return ServiceProvider.Instance.LevelManager.GetLevelDifficulty(System.Math.Min(ServiceProvider.Instance.LevelManager.currentLevelNo,
                    ServiceProvider.Instance.LevelManager.GetLevelCount(LevelType.Master)), LevelType.Master);
            }
            return ServiceProvider.Instance.LevelManager.GetLevelDifficulty(System.Math.Min(ServiceProvider.Instance.MockScoreManager.GetLevel(),
                ServiceProvider.Instance.LevelManager.GetLevelCount(LevelType.Master)), LevelType.Master);
        }
        if (SceneManager.GetSceneAt(0).name == "Match3Scene")
        {
            return ServiceProvider.Instance.LevelManager.GetLevelDifficulty(System.Math.Min(ServiceProvider.Instance.LevelManager.currentLevelNo,
                ServiceProvider.Instance.LevelManager.GetLevelCount(LevelType.Master)), LevelType.Master);
        }
        return ServiceProvider.Instance.LevelManager.GetLevelDifficulty(System.Math.Min(ServiceProvider.Instance.MockScoreManager.GetLevel(),
            ServiceProvider.Instance.LevelManager.GetLevelCount(LevelType.Master)), LevelType.Master);
    }
}
