/*
 * Implements ILevelGetter by returning the level that the given MockScoreManager reports.
 */
using UnityEngine;
using com.calnero.managers;

public class LevelGetter : ILevelGetter {

    private MockScoreManager manager;

    public LevelGetter(MockScoreManager manager)
    {
        this.manager = manager;
    }

    public int GetLevel()
    {
        return manager.GetLevel();
    }
}
