/*
 * Checks three small behaviours through the game's own components: when TargetManager counts a
 * target as complete, what the level editor logs for the last started level kept in PlayerPrefs,
 * and the sprite sorting order BlockController gives blocks on a 9 by 5 board. Each test swaps
 * shared state and puts it back in a finally block, so later tests see what they had before.
 */
using System.Collections.Generic;
using Match3;
using Match3Editor;
using UnityEngine;
using Xunit;

/// <summary>Plain slips mended in the first commit's Match3 and Match3Editor files, each checked through the game's own classes.</summary>
public class SlipTests
{
    [Fact]
    public void TargetIsCompleteOnlyWhenItsGoalIsReached()
    {
        // Kept so the finally block can put the shared instance back, whatever creating a second
        // TargetManager does to it.
        TargetManager previous = TargetManager.Instance;
        var targets = new GameObject("SlipTargets").AddComponent<TargetManager>();
        try
        {
            targets.CreateTargetModel(TargetType.Color1, 2);
            targets.CreateTargetModel(TargetType.Color2, 3);
            // The second target (Color2, goal 3) gets progress 3, equal to its goal, while Color1
            // (goal 2) is left as created.
            targets.currentTargets[1].current = 3;

            Assert.False(targets.IsTargetComplete(TargetType.Color1));
            Assert.True(targets.IsTargetComplete(DropType.Color2));
            // Color3 has no target at all, and the test expects a missing type to count as not
            // complete.
            Assert.False(targets.IsTargetComplete(TargetType.Color3));
        }
        finally
        {
            TargetManager.Instance = previous;
            Object.Destroy(targets.gameObject);
        }
    }

    [Fact]
    public void EditorPrintsTheLevelItsPlayButtonSaved()
    {
        const string json = "{\"id\":7,\"slip\":\"last-started\"}";
        // Null stands for an absent key, so teardown deletes the key rather than writing a value
        // the player never had.
        string saved = PlayerPrefs.HasKey("LastStartedLevel") ? PlayerPrefs.GetString("LastStartedLevel") : null;
        PlayerPrefs.SetString("LastStartedLevel", json);
        var editor = new GameObject("SlipEditor").AddComponent<EditorLevelManager>();
        var logged = new List<string>();
        // Every logged message is collected, so the check can find the exact JSON and rule out the
        // not-found text.
        Application.LogCallback listen = (message, stack, type) => logged.Add(message);
        Application.logMessageReceived += listen;
        try
        {
            editor.PrintLastStartedData();
        }
        finally
        {
            Application.logMessageReceived -= listen;
            Object.Destroy(editor.gameObject);
            if (saved == null)
            {
                PlayerPrefs.DeleteKey("LastStartedLevel");
            }
            else
            {
                PlayerPrefs.SetString("LastStartedLevel", saved);
            }
        }
        // Asserted after teardown, since the list was filled while the handler was attached.
        Assert.Contains(json, logged);
        Assert.DoesNotContain("Data not found.", logged);
    }

    [Fact]
    public void BlocksOnLowerRowsDrawAboveBlocksOnUpperRowsOfAWideBoard()
    {
        if (MatchManager.Instance == null)
        {
            GameFixture.Load("Match3Scene", 1f);
        }
        LevelManager levels = GameFixture.Resolve<LevelManager>();
        LevelModel saved = levels.currentLevel;
        if (saved == null)
        {
            // With no level loaded, SquarePosition is set up for a 9 by 5 board before the
            // positions below are made.
            SquarePosition.Init(new LevelData { width = 9, height = 5 }, 6);
        }
        // Width 9 is larger than height 5, so for row 2 col 0 to outrank row 3 col 7, a single row
        // step must be worth more than the seven columns between them, while neighbouring columns
        // in a row differ by exactly 1.
        levels.currentLevel = new LevelModel { width = 9, height = 5 };
        var block = new GameObject("SlipBlock").AddComponent<BlockController>();
        block.blockView = block.gameObject.AddComponent<BlockView>();
        block.blockView.spriteRenderer = block.gameObject.AddComponent<SpriteRenderer>();
        try
        {
            block.SetOrderLayer(SquarePosition.New(7, 3));
            int upperRight = block.blockView.spriteRenderer.sortingOrder;
            block.SetOrderLayer(SquarePosition.New(0, 2));
            int lowerLeft = block.blockView.spriteRenderer.sortingOrder;
            block.SetOrderLayer(SquarePosition.New(1, 2));
            int lowerNext = block.blockView.spriteRenderer.sortingOrder;

            Assert.True(lowerLeft > upperRight, $"row 2 col 0 ({lowerLeft}) should draw above row 3 col 7 ({upperRight})");
            Assert.Equal(lowerLeft + 1, lowerNext);
        }
        finally
        {
            // Put back even when it was null, so the level state stays as the earlier test left
            // it.
            levels.currentLevel = saved;
            Object.Destroy(block.gameObject);
        }
    }
}
