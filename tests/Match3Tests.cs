using System;
using System.Collections.Generic;
using System.Linq;
using Match3;
using UnityEngine;
using Xunit;

/// <summary>The Match3 board: its level generator, its rules through the game's own managers, and a level won and lost.</summary>
public class Match3Tests
{
    [Fact]
    public void GeneratedRandomLevelFollowsTheGeneratorsRules()
    {
        if (DebugManager.Instance == null)
        {
            new GameObject("DebugManager").AddComponent<DebugManager>();
        }
        for (int seed = 1; seed <= 20; seed++)
        {
            UnityEngine.Random.InitState(seed);
            LevelData level = TestLevelGenerator.GenerateRandomLevel();

            Assert.InRange(level.width, 5, 12);
            Assert.InRange(level.height, 5, 8);
            Assert.Equal(level.width * level.height, level.squares.Count);
            Assert.Equal(level.squares.Count, level.squares.Select(s => (s.x, s.y)).Distinct().Count());
            var byPosition = level.squares.ToDictionary(s => (s.x, s.y));
            foreach (SquareData square in level.squares)
            {
                Assert.InRange(square.x, 0, level.width - 1);
                Assert.InRange(square.y, 0, level.height - 1);
                Assert.Equal(square.squareType, byPosition[(level.width - 1 - square.x, square.y)].squareType);
                Assert.Equal(square.squareType != SquareType.None, square.drop != null);
                Assert.Equal(square.squareType != SquareType.None && square.y == level.height - 1, square.spawn);
            }
            Assert.All(level.squares.Where(s => s.drop != null), s => Assert.Equal(DropType.RandomColor, s.drop.dropType));

            Assert.InRange(level.targets.Count, 1, 2);
            Assert.Equal(level.targets.Count, level.targets.Select(t => t.type).Distinct().Count());
            var allowed = level.dropSet.dropTypes.Select(d => (TargetType)d)
                .Concat(new[] { TargetType.Bomb, TargetType.Firework, TargetType.Rainbow, TargetType.AnyPowerUp, TargetType.Box, TargetType.Biscuit });
            Assert.All(level.targets, t => Assert.Contains(t.type, allowed));
            Assert.All(level.targets, t => Assert.InRange(t.goal, 10, 30));
            Assert.InRange(level.moveLimit, 15, 30);
        }
    }

    /// <summary>
    /// A level of fixed drops, rows given top first: a digit is that colour, 'X' a bomb, 'B' a box, '.' a square with no board.
    /// The rest of the board is a checker of colours 4 and 5, so that only the drawn shape matches.
    /// </summary>
    private static LevelData Level(int moveLimit, TargetData[] targets, params string[] rows)
    {
        var level = new LevelData { width = rows[0].Length, height = rows.Length, dropSet = DropSet.RandomSet(), moveLimit = moveLimit };
        level.targets.AddRange(targets);
        for (int y = 0; y < level.height; y++)
        {
            for (int x = 0; x < level.width; x++)
            {
                char c = rows[level.height - 1 - y][x];
                var square = new SquareData(x, y, c == '.' ? SquareType.None : SquareType.Base);
                if (c == 'B')
                {
                    square.obstacles.Add(new ObstacleData(ObstacleType.Box1));
                }
                else if (c != '.')
                {
                    square.drop = new DropData(c == '-' ? ((x + y) % 2 == 0 ? DropType.Color4 : DropType.Color5) : c == 'X' ? DropType.Bomb : (DropType)(c - '0'));
                    square.spawn = y == level.height - 1;
                }
                level.squares.Add(square);
            }
        }
        return level;
    }

    /// <summary>The board model of a level, as LevelManager.PrepareLevelModel builds it (the pools aside).</summary>
    private static LevelModel Board(LevelData level)
    {
        if (MatchManager.Instance == null)
        {
            GameFixture.Load("Match3Scene", 1f);
        }
        Assert.True(GameFixture.Resolve<LevelManager>().IsReady());
        TargetManager.Instance.Clear();
        StateManager.Instance.Clear();
        LevelModel model = LevelModelFactory.Create(level, false);
        BoardManager.Instance.UpdateLevelModel(model);
        LevelModelFactory.CreateDrops(model, level);
        LevelModelFactory.CreateObstacles(model, level);
        LevelManager levels = GameFixture.Resolve<LevelManager>();
        levels.currentLevelData = level;
        levels.currentLevel = model;
        BoosterManager.Instance.InitLevel(model, new BoosterSelections());
        LimitManager.Instance.InitLevel(model);
        return model;
    }

    [Theory]
    [InlineData(DropType.None, 3, "111---", "------", "------")]
    [InlineData(DropType.FireworkVertical, 4, "1111--", "------", "------")]
    [InlineData(DropType.FireworkHorizontal, 4, "1-----", "1-----", "1-----", "1-----")]
    [InlineData(DropType.Rainbow, 5, "11111-", "------", "------")]
    [InlineData(DropType.Bomb, 5, "1-----", "1-----", "111---")]
    [InlineData(DropType.Bomb, 5, "111---", "-1----", "-1----")]
    [InlineData(DropType.Plane, 4, "11----", "11----", "------")]
    public void MatchShapesGiveTheirPowerUps(DropType powerUp, int size, params string[] rows)
    {
        Board(Level(20, new TargetData[0], rows));
        int top = rows.Length - 1;
        FittedTemplate match = MatchManager.Instance.FindFittedTemplate(SquarePosition.New(0, top));
        Assert.NotNull(match);
        Assert.Equal(powerUp, match.template.powerUp);
        Assert.Equal(size, match.template.positions.Count);
        // Every other square of the checker is no match.
        Assert.Null(MatchManager.Instance.FindFittedTemplate(SquarePosition.New(5, 0)));
    }

    [Fact]
    public void TargetsCountTowardsTheirGoalsAndThePiecesInFlight()
    {
        Board(Level(20, new[] { new TargetData(TargetType.Color1, 3), new TargetData(TargetType.AnyPowerUp, 1) }, "------", "------", "------"));
        TargetManager targets = TargetManager.Instance;

        // Pieces in flight are reserved against the goal; a cancelled reservation frees its room.
        int flying = targets.CommitTarget(TargetType.Color1, 2);
        Assert.True(targets.CanAdd(DropType.Color1));
        targets.CommitTarget(TargetType.Color1, 1);
        Assert.False(targets.CanAdd(DropType.Color1));
        Assert.False(targets.AreTargetsCompleteWithCommits());
        // A table cloth of the colour takes what the full panel can't: only the pieces flying to it use its room.
        targets.RegisterTableClothTarget(TargetType.Color1, new BlockModel { durability = 1 });
        Assert.True(targets.CanAdd(DropType.Color1));
        targets.CommitTarget(TargetType.Color1, 1, true);
        Assert.False(targets.CanAdd(DropType.Color1));
        targets.CancelCommit(flying);
        Assert.True(targets.CanAdd(DropType.Color1));
        Assert.False(targets.CanAdd(DropType.Color2));

        // Credits clamp to the goal; any power-up counts for AnyPowerUp.
        targets.AddToTarget(DropType.Color1, 5);
        Assert.Equal(3, targets.currentTargets[0].current);
        Assert.True(targets.IsTarget(DropType.Bomb));
        Assert.False(targets.IsTarget(DropType.Color2));
        targets.AddToTarget(DropType.FireworkHorizontal);
        Assert.Equal(1, targets.currentTargets[1].current);
        Assert.True(targets.AreAllTargetsComplete());
        // The level is not won while a piece is still in flight.
        Assert.NotEqual(BoardState.Complete, StateManager.Instance.state);
    }

    [Fact]
    public void TheFirstMoveSpendsALifeAndTheLastMoveFailsTheLevel()
    {
        Board(Level(2, new[] { new TargetData(TargetType.Color1, 30) }, "------", "------", "------"));
        var lives = GameFixture.Resolve<LifeManager>();
        var tracker = GameFixture.Resolve<Match3ResultTracker>();
        int life = lives.GetLife();
        int spent = GameFixture.Resolve<UnlimitedTypeManager>().IsActive(UnlimitedType.LIVES) ? 0 : 1;
        int tries = tracker.GetTryCount();

        LimitManager.Instance.TriggerMove();
        Assert.Equal(life - spent, lives.GetLife());
        Assert.Equal(tries + 1, tracker.GetTryCount());
        Assert.True(LimitManager.Instance.CanMove());
        LimitManager.Instance.TriggerMove();
        Assert.False(LimitManager.Instance.CanMove());
        Assert.Equal(life - spent, lives.GetLife());

        GameFixture.RunSeconds(2f);
        Assert.Equal(BoardState.Fail, StateManager.Instance.state);
        Assert.True(GameFixture.Resolve<PopupManager>().IsOpen<LevelOutOfMovesPopup>());
        StateManager.Instance.Clear();
    }

    [Fact]
    public void AMatchClearsItsDropsHitsTheBoxBesideItAndTheDropsAboveFallAndRefill()
    {
        // The level handed over as the editor does, played in Match3Scene (Match3SceneLoader loads it).
        LevelManager levels = PlayFromEditor(Level(10, new[] { new TargetData(TargetType.Color1, 10), new TargetData(TargetType.Box, 1) },
            "534425", "552535", "245344", "415234", "131B35"));
        try
        {
            SquarePosition above = SquarePosition.New(0, 1);
            DropModel falling = above.squareModel.container.drop;
            Vector2 from = BoardManager.Instance.SquarePositionToRealGlobalPosition(SquarePosition.New(1, 1));
            Vector2 to = BoardManager.Instance.SquarePositionToRealGlobalPosition(SquarePosition.New(1, 0));
            GameFixture.Input(FormattableString.Invariant($"drag Board {to.x - from.x} {to.y - from.y} {from.x} {from.y}"));
            WaitForBoard();

            Assert.Equal(9, LimitManager.Instance.GetRemainingMoves());
            Assert.Equal(new[] { 3, 1 }, TargetManager.Instance.currentTargets.Select(t => t.current));
            Assert.False(SquarePosition.New(3, 0).squareModel.HasObstacle());
            Assert.Same(falling, SquarePosition.New(0, 0).squareModel.container.drop);
            Assert.All(levels.currentLevel.squares.Values.Where(square => square.type == SquareType.Base),
                square => Assert.True(square.HasDrop() && square.container.stable));
        }
        finally
        {
            levels.editorLevelData = null;
        }
    }

    [Fact]
    public void AWinWithMovesLeftOnABoardTooSmallForLeftoverPowerUpsOpensTheSuccessPopup()
    {
        LevelManager levels = PlayFromEditor(Level(10, new[] { new TargetData(TargetType.Color1, 3) }, "232", "313", "121"));
        var popups = GameFixture.Resolve<PopupManager>();
        var score = GameFixture.Resolve<MockScoreManager>();
        int playerLevel = score.GetLevel();
        int levelNo = levels.currentLevelNo;
        try
        {
            // Past level 1, whose win skips the moves left.
            levels.currentLevelNo = 2;
            Vector2 from = BoardManager.Instance.SquarePositionToRealGlobalPosition(SquarePosition.New(1, 1));
            Vector2 to = BoardManager.Instance.SquarePositionToRealGlobalPosition(SquarePosition.New(1, 0));
            GameFixture.Input(FormattableString.Invariant($"drag Board {to.x - from.x} {to.y - from.y} {from.x} {from.y}"));
            for (int i = 0; i < 40 && !popups.IsOpen<LevelSuccessPopup>(); i++)
            {
                GameFixture.RunSeconds(1f);
            }
            Assert.Equal(BoardState.Complete, StateManager.Instance.state);
            Assert.True(popups.IsOpen<LevelSuccessPopup>());
        }
        finally
        {
            popups.Hide<LevelSuccessPopup>();
            GameFixture.RunSeconds(1f);
            levels.currentLevelNo = levelNo;
            levels.editorLevelData = null;
            score.SetLevelCheat(playerLevel);
        }
    }

    [Fact]
    public void ADoubleTappedBombClearsTwoRingsAroundIt()
    {
        UnityEngine.Random.InitState(1);
        LevelManager levels = PlayFromEditor(Level(10, new[] { new TargetData(TargetType.Color1, 10), new TargetData(TargetType.Box, 1) },
            "4324454", "4435542", "5242153", "421X412", "2553542", "445B343", "2325455"));
        try
        {
            // Two taps on the bomb within half a second, as SwapDetector reads a double tap.
            DropModel used = SquarePosition.New(3, 3).squareModel.container.drop;
            Vector2 bomb = BoardManager.Instance.SquarePositionToRealGlobalPosition(SquarePosition.New(3, 3));
            GameFixture.Input(FormattableString.Invariant($"drag Board 0 0 {bomb.x} {bomb.y}"));
            GameFixture.Input(FormattableString.Invariant($"drag Board 0 0 {bomb.x} {bomb.y}"));
            WaitForBoard();
            Assert.Equal(9, LimitManager.Instance.GetRemainingMoves());
            // The three red drops in its two rings and the box two squares below are hit; nothing outside them is.
            Assert.InRange(TargetManager.Instance.currentTargets[0].current, 3, 10);
            Assert.False(SquarePosition.New(3, 1).squareModel.HasObstacle());
            Assert.Equal(1, TargetManager.Instance.currentTargets[1].current);
            Assert.DoesNotContain(levels.currentLevel.squares.Values, square => square.HasDrop() && square.container.drop == used);
            Assert.All(levels.currentLevel.squares.Values.Where(square => square.type == SquareType.Base),
                square => Assert.True(square.HasDrop() && square.container.stable));
        }
        finally
        {
            levels.editorLevelData = null;
        }
    }

    /// <summary>
    /// The shipped levels whose boards hold other obstacle kinds (boxes, chains, barrels and stones; candles and coconuts;
    /// ice cubes, breadsters, honey and cookie drops; blocks and a table cloth; ice cream, jam and garlands; portals)
    /// build their boards in Match3Scene, with the targets and move limit of their files and no exception.
    /// </summary>
    [Theory]
    [InlineData(2)]
    [InlineData(4)]
    [InlineData(5)]
    [InlineData(6)]
    [InlineData(7)]
    [InlineData(8)]
    [InlineData(9)]
    public void AShippedLevelsBoardBuildsWithItsTargetsAndMoveLimit(int levelNo)
    {
        if (GameFixture.Project == null)
        {
            GameFixture.Load("Match3Scene", 1f);
        }
        LevelManager levels = GameFixture.Resolve<LevelManager>();
        LevelData level = levels.GetLevelData(levelNo);
        AssertNoError(() => PlayFromEditor(level));
        Assert.Equal(level.moveLimit, LimitManager.Instance.GetRemainingMoves());
        Assert.Equal(level.targets.Select(t => (t.type, t.goal)), TargetManager.Instance.currentTargets.Select(t => (t.targetType, t.goal)));
        Assert.Equal(level.squares.Count(s => s.squareType != SquareType.None), levels.currentLevel.squares.Values.Count(s => s.type != SquareType.None));
    }

    /// <summary>Runs the play and fails on any error or exception that the game logged meanwhile (a tween's included).</summary>
    private static void AssertNoError(Action play)
    {
        var errors = new List<string>();
        Application.LogCallback onLog = (message, stack, type) =>
        {
            if (type != UnityEngine.LogType.Log)
            {
                errors.Add(message + "\n" + stack);
            }
        };
        Application.logMessageReceived += onLog;
        try
        {
            play();
        }
        finally
        {
            Application.logMessageReceived -= onLog;
            GameFixture.Resolve<LevelManager>().editorLevelData = null;
        }
        Assert.True(errors.Count == 0, string.Join("\n", errors));
    }

    /// <summary>
    /// Each shipped level with obstacles, blocks, gnomes, cookies and almonds to clear is won by the game's own
    /// auto-player (the professional agent, started by its button in Match3Scene): its moves hit what the targets
    /// count, with no error on the way, and the success popup opens and is collected.
    /// </summary>
    [Theory]
    [InlineData(2, 1)]
    [InlineData(4, 8)]
    [InlineData(5, 1)]
    [InlineData(6, 1)]
    [InlineData(7, 1)]
    [InlineData(8, 1)]
    [InlineData(9, 1)]
    public void AShippedLevelIsWonByTheAutoPlayer(int levelNo, int seed)
    {
        if (GameFixture.Project == null)
        {
            GameFixture.Load("Match3Scene", 1f);
        }
        LevelData level = GameFixture.Resolve<LevelManager>().GetLevelData(levelNo);
        var popups = GameFixture.Resolve<PopupManager>();
        // A player past the first levels, in the weekly events (which a win that reaches their level would start only
        // under the success popup, with no event reward given).
        var score = GameFixture.Resolve<MockScoreManager>();
        int playerLevel = score.GetLevel();
        score.SetLevelCheat(5);
        try
        {
            AssertNoError(() =>
            {
                WinWithTheAutoPlayer(level, seed);
                // Collected (the coins, the star, a hard level's gift, the event's items fly), it goes back to the editor.
                CollectTheWin();
            });
        }
        finally
        {
            popups.Hide<LevelSuccessPopup>();
            popups.Hide<LevelOutOfMovesPopup>();
            GameFixture.RunSeconds(1f);
            score.SetLevelCheat(playerLevel);
        }
    }

    /// <summary>The level handed over by the editor is won by the professional auto-player; the success popup opens.</summary>
    private static void WinWithTheAutoPlayer(LevelData level, int seed)
    {
        UnityEngine.Random.InitState(seed);
        PlayFromEditor(level);
        GameFixture.Input("tap ProfessionalButton");
        for (int i = 0; i < 150 && StateManager.Instance.state != BoardState.Complete && StateManager.Instance.state != BoardState.Fail; i++)
        {
            GameFixture.RunSeconds(1f);
        }
        Assert.True(StateManager.Instance.state == BoardState.Complete, string.Join(" ", TargetManager.Instance.currentTargets
            .Select(t => $"{t.targetType} {t.current}/{t.goal}")) + $", {LimitManager.Instance.GetRemainingMoves()} moves left");
        // The moves left are set off as power-ups first.
        for (int i = 0; i < 40 && !GameFixture.Resolve<PopupManager>().IsOpen<LevelSuccessPopup>(); i++)
        {
            GameFixture.RunSeconds(1f);
        }
        Assert.True(GameFixture.Resolve<PopupManager>().IsOpen<LevelSuccessPopup>());
    }

    /// <summary>The player taps the success popup on (its rewards, then an event's gift: open, close) until the game goes back to the editor.</summary>
    private static void CollectTheWin()
    {
        for (int i = 0; i < 4 && UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Match3Scene"; i++)
        {
            GameFixture.Input("tap LevelSuccessPopup");
            GameFixture.RunSeconds(5f);
        }
        Assert.Equal("Match3EditorScene", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
    }

    /// <summary>
    /// A win that takes the delivery event's score (a Tuesday, the player past the event's first level) to its bronze
    /// tier flies the win's packages to the event's bar and brings the tier's gift: taps open and close it, and the game
    /// goes on (the level's coins paid, and the gift's: EventBronze's 100). At the level's first try the event's first-try
    /// note comes and goes; the level popup shows the event's countdown on its bar, not on a booster's label.
    /// </summary>
    [Fact]
    public void AWinReachingADeliveryEventTierGivesItsGift()
    {
        if (GameFixture.Project == null)
        {
            GameFixture.Load("Match3Scene", 1f);
        }
        var weekly = GameFixture.Resolve<WeeklyEventManager>();
        var inventory = GameFixture.Resolve<com.calnero.managers.inventoryManager.InventoryManager>();
        var score = GameFixture.Resolve<MockScoreManager>();
        int playerLevel = score.GetLevel();
        try
        {
            FluxCore.Adaptors.Timestamp.SetServerTime(new DateTimeOffset(2026, 11, 17, 10, 0, 0, TimeSpan.Zero).ToUnixTimeSeconds());
            score.SetLevelCheat(5);
            // The event starts for the player in the next scene.
            GameFixture.Load("Match3Scene", 1.1f);
            Assert.True(weekly.IsEventActive(WeeklyEventType.DeliveryEvent));
            WeeklyEventInfo info = weekly.GetEventInfo(WeeklyEventType.DeliveryEvent);
            int delivery = inventory.GetValue(ExchangeType.SoftCurrency, (int)ScoreType.Delivery);
            inventory.Process(new com.calnero.managers.exchangeManager.ExchangeData(ExchangeType.SoftCurrency, (int)ScoreType.Delivery, info.bronzeRewardAt - 1 - delivery), 200004);
            int coins = inventory.GetValue(ExchangeType.SoftCurrency, (int)ScoreType.Coin);
            GameFixture.Resolve<Match3ResultTracker>().ResetTryCount();

            AssertNoError(() =>
            {
                // The player's own level (not the editor's), at its first try.
                GameFixture.Load("Match3Scene", 2f);
                Assert.True(StateManager.Instance.deliveryEventFirstTryPanel.gameObject.activeSelf);
                LevelEnterPopup enter = GameFixture.Resolve<PopupManager>().Show<LevelEnterPopup>();
                enter.Init();
                GameFixture.RunSeconds(1f);
                Assert.False(string.IsNullOrEmpty(enter.deliveryEventArea.time.text.text));
                Assert.True(string.IsNullOrEmpty(enter.rainbowBoosterItem.unlimitedRemainingTime.text.text));
                GameFixture.Resolve<PopupManager>().Hide<LevelEnterPopup>();
                GameFixture.RunSeconds(2f);
                Assert.False(StateManager.Instance.deliveryEventFirstTryPanel.gameObject.activeSelf);
                WinWithTheAutoPlayer(GameFixture.Resolve<LevelManager>().GetLevelData(4), 8);
                CollectTheWin();
            });
            Assert.InRange(inventory.GetValue(ExchangeType.SoftCurrency, (int)ScoreType.Delivery), info.bronzeRewardAt, info.silverRewardAt - 1);
            Assert.Equal(coins + 50 + 100, inventory.GetValue(ExchangeType.SoftCurrency, (int)ScoreType.Coin));
        }
        finally
        {
            FluxCore.Adaptors.Timestamp.SetServerTime(DateTimeOffset.UtcNow.ToUnixTimeSeconds());
            score.SetLevelCheat(playerLevel);
            GameFixture.Resolve<PopupManager>().Hide<LevelSuccessPopup>();
            GameFixture.RunSeconds(1f);
        }
    }

    /// <summary>
    /// The win that takes the player from level 2 to the delivery event's first level (3) while the event runs: its
    /// popup opens whole, as a win without the event (its title, no event area), and closes; the event starts for the
    /// player in the next scene.
    /// </summary>
    [Fact]
    public void AWinUpToTheDeliveryEventsFirstLevelShowsNoEventUntilTheNextScene()
    {
        if (GameFixture.Project == null)
        {
            GameFixture.Load("Match3Scene", 1f);
        }
        var weekly = GameFixture.Resolve<WeeklyEventManager>();
        var score = GameFixture.Resolve<MockScoreManager>();
        WeeklyEventInfo info = weekly.GetEventInfo(WeeklyEventType.DeliveryEvent);
        var window = (info.startDay, info.startHour, info.endDay, info.endHour);
        int playerLevel = score.GetLevel();
        try
        {
            // The event's window takes in the present, as cheat DeliveryEvent sets it: the whole week.
            (info.startDay, info.startHour, info.endDay, info.endHour) = (DayOfWeek.Monday, 0, DayOfWeek.Monday, 0);
            weekly.ResetEvent(WeeklyEventType.DeliveryEvent);
            score.SetLevelCheat(2);
            AssertNoError(() =>
            {
                WinWithTheAutoPlayer(GameFixture.Resolve<LevelManager>().GetLevelData(4), 8);
                LevelSuccessPopup popup = GameFixture.Resolve<PopupManager>().GetActivePopup<LevelSuccessPopup>();
                Assert.Equal("Well done!", popup.GoodJobText.text);
                Assert.False(popup.deliveryEventArea.gameObject.activeSelf);
                CollectTheWin();
            });
            Assert.True(weekly.IsEventActive(WeeklyEventType.DeliveryEvent));
        }
        finally
        {
            (info.startDay, info.startHour, info.endDay, info.endHour) = window;
            weekly.ResetEvent(WeeklyEventType.DeliveryEvent);
            score.SetLevelCheat(playerLevel);
        }
    }

    /// <summary>Plays the level in Match3Scene as the level editor hands it over (LevelManager.editorLevelData).</summary>
    private static LevelManager PlayFromEditor(LevelData level)
    {
        if (GameFixture.Project == null)
        {
            GameFixture.Load("Match3Scene", 1f);
        }
        LevelManager levels = GameFixture.Resolve<LevelManager>();
        levels.editorLevelData = level;
        GameFixture.Load("Match3Scene", 2f);
        return levels;
    }

    /// <summary>
    /// Runs the game until the board is still (no animation tracked, the player's input open, no square locked or
    /// container moving, twice in a row), or the level is over.
    /// </summary>
    private static void WaitForBoard()
    {
        GameFixture.RunSeconds(1f);
        Func<bool> still = () => AnimationTracker.Instance.GetRegisteredAnimaitonCount() == 0 && !StateManager.Instance.IsUserActionsLocked()
            && GameFixture.Resolve<LevelManager>().currentLevel.squares.Values.All(q => !BoardManager.Instance.IsLocked(q.pos) && (q.IsEmpty() || q.container.stable));
        for (int i = 0, stillFor = 0; i < 60 && stillFor < 2 && StateManager.Instance.state != BoardState.Fail && StateManager.Instance.state != BoardState.Complete; i++)
        {
            stillFor = still() ? stillFor + 1 : 0;
            GameFixture.RunSeconds(0.25f);
        }
    }

    /// <summary>
    /// Plays the level as a player does, dragging a drop onto a neighbour on the board, until it is won or lost:
    /// the swaps that the game's hints find (and a running tutorial allows), towards the targets (the lowest match of a
    /// colour still wanted, for the most drops falling after it) or away from them (the highest match of a colour no
    /// target wants, for the fewest); plain matches before those that make a power-up, and power-ups left alone.
    /// </summary>
    private static void PlayLevel(bool towardTargets, int moves = 40)
    {
        for (int move = 0; move < moves && StateManager.Instance.state != BoardState.Fail && StateManager.Instance.state != BoardState.Complete; move++)
        {
            Func<HintManager.FittedHintTemplate, bool> wanted = h => TargetManager.Instance.CanAdd(h.primaryPos.squareModel.container.drop.type);
            List<HintManager.FittedHintTemplate> swaps = HintManager.Instance.FindAllSwapHints()
                .Where(h => h.primaryPos.squareModel.HasDrop() && !PowerUpManager.Instance.IsPowerUp(h.primaryPos) && !PowerUpManager.Instance.IsPowerUp(h.mainPos))
                .ToList();
            Assert.NotEmpty(swaps);
            HintManager.FittedHintTemplate swap = swaps.Where(h => Match3TutorialManager.Instance.IsSwapActionAllowed(h.primaryPos, h.mainPos))
                .OrderByDescending(h => wanted(h) == towardTargets).ThenByDescending(h => h.template.powerUp == DropType.None)
                .ThenByDescending(h => towardTargets ? -h.mainPos.row : h.mainPos.row).FirstOrDefault();
            // A running swap tutorial allows only the one swap that it shows (which the hints may not list).
            TutorialModel tutorial = swap != null ? null : GameFixture.Resolve<LevelManager>().currentLevel.tutorials
                .First(t => Match3TutorialManager.Instance.IsSwapActionAllowed(t.primaryPosition, t.secondaryPosition));
            Vector2 from = BoardManager.Instance.SquarePositionToRealGlobalPosition(tutorial?.primaryPosition ?? swap.primaryPos);
            Vector2 to = BoardManager.Instance.SquarePositionToRealGlobalPosition(tutorial?.secondaryPosition ?? swap.mainPos);
            GameFixture.Input(FormattableString.Invariant($"drag Board {to.x - from.x} {to.y - from.y} {from.x} {from.y}"));
            WaitForBoard();
        }
    }

    [Fact]
    public void ALevelStartedFromMainSceneIsLostOutOfMovesThenRetriedAndWon()
    {
        GameFixture.Load("MainScene", 8f);
        var lives = GameFixture.Resolve<LifeManager>();
        var score = GameFixture.Resolve<MockScoreManager>();
        var popups = GameFixture.Resolve<PopupManager>();
        var results = GameFixture.Resolve<Match3ResultTracker>();
        // Level 1 with lives to spare and no unlimited perk (which would add its booster), as the cheat menu sets them:
        // the tests share their saved data.
        score.SetLevelCheat(1);
        lives.GainLife(lives.GetMaxGainAmount(), 0);
        foreach (UnlimitedType unlimited in Enum.GetValues(typeof(UnlimitedType)))
        {
            GameFixture.Resolve<UnlimitedTypeManager>().End(unlimited);
        }
        int life = lives.GetLife();
        int level = score.GetLevel();

        // What the earlier wins opened (a booster's claim popup, ...) is closed first, as the player would, and what it
        // hands out has flown to the play button (which is off meanwhile).
        for (int i = 0; i < 10 && popups.CurrentPopup != null; i++)
        {
            popups.Hide(popups.CurrentPopup);
            GameFixture.RunSeconds(2f);
        }

        GameFixture.Input("tap PlayButton");
        GameFixture.RunSeconds(1f);
        Assert.True(popups.IsOpen<LevelEnterPopup>());
        // The board's drops are random: seeded here, the level plays the same whatever ran before.
        UnityEngine.Random.InitState(4);
        GameFixture.Input("tap LevelEnterPopup/PlayButton");
        GameFixture.RunSeconds(5f);
        Assert.Equal("Match3Scene", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.Equal(level, GameFixture.Resolve<LevelManager>().currentLevelNo);

        PlayLevel(towardTargets: false);
        GameFixture.RunSeconds(2f);
        Assert.Equal(BoardState.Fail, StateManager.Instance.state);
        Assert.Equal(0, LimitManager.Instance.GetRemainingMoves());
        Assert.True(popups.IsOpen<LevelOutOfMovesPopup>());
        Assert.Equal(life - 1, lives.GetLife());

        // Closing the out-of-moves popup records the loss and offers the level again.
        GameFixture.Input("tap LevelOutOfMovesPopup/CloseButton");
        GameFixture.RunSeconds(2f);
        Assert.Equal(Match3ResultType.Lose, results.GetSessionResults().Last().resultType);
        Assert.True(popups.IsOpen<LevelEnterPopup>());
        UnityEngine.Random.InitState(3);
        GameFixture.Input("tap LevelEnterPopup/RetryButton");
        GameFixture.RunSeconds(5f);
        Assert.Equal(LimitManager.Instance.GetRemainingMoves(), GameFixture.Resolve<LevelManager>().currentLevelData.moveLimit);

        PlayLevel(towardTargets: true);
        Assert.Equal(BoardState.Complete, StateManager.Instance.state);
        Assert.True(TargetManager.Instance.AreAllTargetsComplete());
        Assert.Equal(Match3ResultType.Win, results.GetSessionResults().Last().resultType);
        GameFixture.RunSeconds(8f);
        Assert.True(popups.IsOpen<LevelSuccessPopup>());
        Assert.Equal(level + 1, score.GetLevel());
        // The retry's first move spent a life and the win gave one back.
        Assert.Equal(life - 1, lives.GetLife());

        // Once the success popup has opened, a tap collects the level's reward: 50 coins and a star.
        var inventory = GameFixture.Resolve<com.calnero.managers.inventoryManager.InventoryManager>();
        int coins = inventory.GetValue(ExchangeType.Inventory, (int)ScoreType.Coin);
        int stars = inventory.GetValue(ExchangeType.Inventory, (int)ScoreType.Star);
        GameFixture.Input("tap LevelSuccessPopup");
        GameFixture.RunSeconds(1f);
        Assert.Equal(coins + 50, inventory.GetValue(ExchangeType.Inventory, (int)ScoreType.Coin));
        Assert.Equal(stars + 1, inventory.GetValue(ExchangeType.Inventory, (int)ScoreType.Star));

        // The popup's exit clip flies the coins and the star to their counters, then the game goes back to MainScene.
        GameFixture.RunSeconds(6f);
        Assert.False(popups.IsOpen<LevelSuccessPopup>());
        Assert.Equal("MainScene", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        ScoreText hudCoin = UnityEngine.Object.FindObjectOfType<Hud>().GetComponentsInChildren<ScoreText>(true).First(t => t.name == "Coin");
        Assert.Equal((coins + 50).ToString(), hudCoin.GetComponentInChildren<TMPro.TextMeshProUGUI>(true).text);
    }

    /// <summary>
    /// In a level, after a move: the in-level settings turn the music off and on, and their exit asks to quit; declined,
    /// the level goes on. Escape asks the same; quitting records it and, through the retry popup's close, goes back to
    /// MainScene with the life that the move spent.
    /// </summary>
    [Fact]
    public void TheInLevelSettingsAskToQuitAndAQuitCostsTheLifeOfTheMove()
    {
        if (GameFixture.Project == null)
        {
            GameFixture.Load("Match3Scene", 1f);
        }
        var score = GameFixture.Resolve<MockScoreManager>();
        var lives = GameFixture.Resolve<LifeManager>();
        var popups = GameFixture.Resolve<PopupManager>();
        var sound = GameFixture.Resolve<com.calnero.sounds.SoundManager>();
        int playerLevel = score.GetLevel();
        // A level with no tutorial (which holds the exit), lives to spare and none unlimited.
        score.SetLevelCheat(5);
        lives.GainLife(lives.GetMaxGainAmount(), 0);
        GameFixture.Resolve<UnlimitedTypeManager>().End(UnlimitedType.Life);
        try
        {
            GameFixture.Load("Match3Scene", 5f);
            int life = lives.GetLife();
            PlayLevel(towardTargets: true, moves: 1);
            Assert.Equal(life - 1, lives.GetLife());

            bool music = sound.MusicEnable;
            GameFixture.Input("tap SettingsPanel/SettingsButton");
            GameFixture.Input("tap SettingsPanel/MusicButton");
            Assert.Equal(!music, sound.MusicEnable);
            GameFixture.Input("tap SettingsPanel/MusicButton");
            Assert.Equal(music, sound.MusicEnable);
            GameFixture.Input("tap SettingsPanel/ExitButton");
            GameFixture.RunSeconds(1f);
            Assert.True(popups.IsOpen<LevelQuitPopup>());
            GameFixture.Input("tap continueButton");
            GameFixture.RunSeconds(1f);
            Assert.False(popups.IsOpen<LevelQuitPopup>());
            Assert.False(StateManager.Instance.IsUserActionsLocked());
            Assert.Equal(1f, Time.timeScale);

            GameFixture.Input("key Escape");
            GameFixture.RunSeconds(1f);
            Assert.True(popups.IsOpen<LevelQuitPopup>());
            // A running event's one-time warning comes first; quit again past it.
            for (int i = 0; i < 3 && popups.IsOpen<LevelQuitPopup>(); i++)
            {
                GameFixture.Input("tap quitButton");
                GameFixture.RunSeconds(1f);
            }
            Assert.Equal(Match3ResultType.Quit, GameFixture.Resolve<Match3ResultTracker>().GetSessionResults().Last().resultType);
            Assert.True(popups.IsOpen<LevelEnterPopup>());
            GameFixture.Input("tap LevelEnterPopup/CloseButton");
            GameFixture.RunSeconds(6f);
            Assert.Equal("MainScene", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
            Assert.Equal(life - 1, lives.GetLife());
        }
        finally
        {
            score.SetLevelCheat(playerLevel);
        }
    }

    /// <summary>
    /// Level 2's first entry: its hammer tutorial holds the swaps until the HUD hammer is picked and used on the piece it
    /// shows, which costs one hammer and breaks the piece (a box); then the tutorial is over and swaps work. The rainbow
    /// hammer, picked the same, takes the drop it hits; a hammer with none left opens the booster shop.
    /// </summary>
    [Fact]
    public void TheHammerTutorialIsPlayedWithTheHudHammerAndSwapsFollow()
    {
        if (GameFixture.Project == null)
        {
            GameFixture.Load("Match3Scene", 1f);
        }
        var score = GameFixture.Resolve<MockScoreManager>();
        var inventory = GameFixture.Resolve<com.calnero.managers.inventoryManager.InventoryManager>();
        var popups = GameFixture.Resolve<PopupManager>();
        Func<BoosterType, int> count = type => inventory.GetValue(ExchangeType.Booster, (int)type);
        int playerLevel = score.GetLevel();
        // A player who has not seen the hammer tutorial, with a hammer of each kind.
        var seen = (Dictionary<string, int>)typeof(TutorialManager).GetField("_tutorialData", System.Reflection.BindingFlags.Instance
            | System.Reflection.BindingFlags.NonPublic).GetValue(GameFixture.Resolve<TutorialManager>());
        seen.Remove(TutorialDataType.HammerTutorial.ToString());
        foreach (BoosterType type in new[] { BoosterType.Hammer, BoosterType.RainbowHammer })
        {
            inventory.Process(new com.calnero.managers.exchangeManager.ExchangeData(ExchangeType.Booster, (int)type, 1 - count(type)), 200004);
        }
        score.SetLevelCheat(2);
        try
        {
            GameFixture.Load("Match3Scene", 5f);
            LevelManager levels = GameFixture.Resolve<LevelManager>();
            int moves = LimitManager.Instance.GetRemainingMoves();
            HintManager.FittedHintTemplate swap = HintManager.Instance.FindAllSwapHints().First();
            Vector2 from = BoardManager.Instance.SquarePositionToRealGlobalPosition(swap.primaryPos);
            Vector2 to = BoardManager.Instance.SquarePositionToRealGlobalPosition(swap.mainPos);
            GameFixture.Input(FormattableString.Invariant($"drag Board {to.x - from.x} {to.y - from.y} {from.x} {from.y}"));
            WaitForBoard();
            Assert.Equal(moves, LimitManager.Instance.GetRemainingMoves());

            SquareModel box = levels.currentLevel.tutorials.Single().primaryPosition.squareModel;
            Assert.True(box.HasObstacle());
            GameFixture.Input("tap Hammer");
            Assert.True(BoosterManager.Instance.IsHammerSelected());
            GameFixture.Input("tap Container " + box.container.guid);
            WaitForBoard();
            Assert.Equal(0, count(BoosterType.Hammer));
            Assert.False(box.HasObstacle());
            Assert.False(Match3TutorialManager.Instance.HasTutorial());
            PlayLevel(towardTargets: true, moves: 1);
            Assert.Equal(moves - 1, LimitManager.Instance.GetRemainingMoves());

            SquareModel drop = levels.currentLevel.squares.Values.Where(q => BoosterManager.Instance.CanUseRainbowHammerOn(q.pos))
                .OrderBy(q => q.pos.row).ThenBy(q => q.pos.col).First();
            DropModel hit = drop.container.drop;
            GameFixture.Input("tap RainbowHammer");
            GameFixture.Input("tap Container " + drop.container.guid);
            WaitForBoard();
            Assert.Equal(0, count(BoosterType.RainbowHammer));
            Assert.DoesNotContain(levels.currentLevel.squares.Values, q => q.HasDrop() && q.container.drop == hit);

            GameFixture.Input("tap Hammer");
            GameFixture.RunSeconds(1f);
            Assert.True(popups.IsOpen<BoosterShopPopup>());
            GameFixture.Input("tap BoosterShopPopup/CloseButton");
            GameFixture.RunSeconds(1f);
            Assert.False(popups.IsOpen<BoosterShopPopup>());
            Assert.False(StateManager.Instance.IsUserActionsLocked());
        }
        finally
        {
            score.SetLevelCheat(playerLevel);
        }
    }

    /// <summary>`tree` shows the colour each piece on the board draws and where: a swap read from it that lines up three is played.</summary>
    [Fact]
    public void TheTreeShowsEachPiecesColourAndASwapReadFromItIsPlayed()
    {
        LevelManager levels = PlayFromEditor(Level(10, new[] { new TargetData(TargetType.Color1, 10) }, "534425", "552535", "245344", "415234", "131235"));
        var output = new System.IO.StringWriter();
        System.IO.TextWriter console = Console.Out;
        try
        {
            Console.SetOut(output);
            GameFixture.Input("tree containersRoot");
        }
        finally
        {
            Console.SetOut(console);
            levels.editorLevelData = null;
        }
        var board = System.Text.RegularExpressions.Regex.Matches(output.ToString(), @"sprite color(\d) at (-?[\d.]+) (-?[\d.]+)")
            .ToDictionary(m => (float.Parse(m.Groups[2].Value, System.Globalization.CultureInfo.InvariantCulture),
                float.Parse(m.Groups[3].Value, System.Globalization.CultureInfo.InvariantCulture)), m => m.Groups[1].Value);
        Assert.Equal(30, board.Count);
        // Three of a colour in a row or column through a square, once two neighbours have changed places.
        Func<Dictionary<(float, float), string>, (float X, float Y), bool> lined = (b, p) => new[] { (1f, 0f), (0f, 1f) }.Any(d =>
            Enumerable.Range(-2, 3).Any(start => Enumerable.Range(start, 3).All(i =>
                b.TryGetValue((p.X + i * d.Item1, p.Y + i * d.Item2), out string c) && c == b[p])));
        var swap = board.Keys.SelectMany(a => new[] { (a.Item1 + 1, a.Item2), (a.Item1, a.Item2 + 1) }.Where(board.ContainsKey).Select(b => (A: a, B: b)))
            .First(s =>
            {
                var swapped = new Dictionary<(float, float), string>(board) { [s.A] = board[s.B], [s.B] = board[s.A] };
                return lined(swapped, s.A) || lined(swapped, s.B);
            });
        GameFixture.Input(FormattableString.Invariant($"drag Board {swap.B.Item1 - swap.A.Item1} {swap.B.Item2 - swap.A.Item2} {swap.A.Item1} {swap.A.Item2}"));
        WaitForBoard();
        Assert.Equal(9, LimitManager.Instance.GetRemainingMoves());
    }

    /// <summary>
    /// A shipped level handed over as the level editor does is lost out of moves by play away from its targets, and won
    /// by play toward them: its power-ups set off first (a double tap, the rainbow swapped onto a neighbour), as level 3's
    /// targets count them, then the bot's matches.
    /// </summary>
    [Theory]
    [InlineData(3, 1)]
    public void AShippedLevelIsLostAwayFromItsTargetsAndWonTowardThem(int levelNo, int seed)
    {
        if (GameFixture.Project == null)
        {
            GameFixture.Load("Match3Scene", 1f);
        }
        LevelData level = GameFixture.Resolve<LevelManager>().GetLevelData(levelNo);
        var popups = GameFixture.Resolve<PopupManager>();
        try
        {
            UnityEngine.Random.InitState(seed);
            PlayFromEditor(level);
            PlayLevel(towardTargets: false);
            Assert.Equal(BoardState.Fail, StateManager.Instance.state);
            Assert.Equal(0, LimitManager.Instance.GetRemainingMoves());
            GameFixture.RunSeconds(2f);
            Assert.True(popups.IsOpen<LevelOutOfMovesPopup>());
            popups.Hide<LevelOutOfMovesPopup>();
            GameFixture.RunSeconds(1f);

            UnityEngine.Random.InitState(seed);
            LevelManager levels = PlayFromEditor(level);
            for (int i = 0; i < 8 && StateManager.Instance.state != BoardState.Complete; i++)
            {
                SquareModel powerUp = levels.currentLevel.squares.Values.FirstOrDefault(q => PowerUpManager.Instance.IsPowerUp(q));
                if (powerUp == null)
                {
                    break;
                }
                Vector2 from = BoardManager.Instance.SquarePositionToRealGlobalPosition(powerUp.pos);
                Vector2 to = powerUp.container.drop.type != DropType.Rainbow ? from
                    : BoardManager.Instance.SquarePositionToRealGlobalPosition(SquarePosition.New(powerUp.pos.col > 0 ? powerUp.pos.col - 1 : 1, powerUp.pos.row));
                GameFixture.Input(FormattableString.Invariant($"drag Board {to.x - from.x} {to.y - from.y} {from.x} {from.y}"));
                if (to == from)
                {
                    GameFixture.Input(FormattableString.Invariant($"drag Board 0 0 {from.x} {from.y}"));
                }
                WaitForBoard();
            }
            PlayLevel(towardTargets: true);
            Assert.Equal(BoardState.Complete, StateManager.Instance.state);
            Assert.True(TargetManager.Instance.AreAllTargetsComplete());
            GameFixture.RunSeconds(8f);
            Assert.True(popups.IsOpen<LevelSuccessPopup>());
            popups.Hide<LevelSuccessPopup>();
            GameFixture.RunSeconds(1f);
        }
        finally
        {
            GameFixture.Resolve<LevelManager>().editorLevelData = null;
        }
    }

    /// <summary>
    /// Each power-up kind put on a board (P plane, H horizontal firework, R rainbow, X bomb) and set off as a player does
    /// (a double tap, or a swap onto its neighbour), plays its animation and hits the squares its rule names, with no
    /// exception: the plane its four neighbours and a target (the box); the firework the red drops of its row; the rainbow
    /// every drop of the colour it swaps with; a bomb swapped with a firework the red drops of its three rows. The box
    /// below is left to the plane alone, and the play goes on (every square filled and still).
    /// </summary>
    [Theory]
    [InlineData("plane", "421P412", 0, 0, 3, 1)]
    [InlineData("firework", "421H412", 0, 0, 3, 2)]
    [InlineData("rainbow", "421R412", -1, 0, 3, 3)]
    [InlineData("bomb+firework", "421XH12", -1, 0, 4, 3)]
    public void APowerUpSetOffClearsWhatItsRuleNames(string kind, string row3, int dx, int dy, int x, int color1Hit)
    {
        string[] rows = { "4324454", "4435542", "5242153", row3, "2553542", "445B343", "2325455" };
        LevelData data = Level(10, new[] { new TargetData(TargetType.Color1, 30), new TargetData(TargetType.Box, 2) },
            rows.Select(r => new string(r.Select(c => "PHR".IndexOf(c) >= 0 ? '3' : c).ToArray())).ToArray());
        foreach (SquareData square in data.squares)
        {
            int at = "PHR".IndexOf(rows[data.height - 1 - square.y][square.x]);
            if (at >= 0)
            {
                square.drop = new DropData(new[] { DropType.Plane, DropType.FireworkHorizontal, DropType.Rainbow }[at]);
            }
        }
        UnityEngine.Random.InitState(7);
        LevelManager levels = PlayFromEditor(data);
        var errors = new List<string>();
        Application.LogCallback onLog = (message, stack, type) =>
        {
            // DOTween's safe mode logs an exception in a tween callback as a warning.
            if (type == UnityEngine.LogType.Exception || type == UnityEngine.LogType.Error || message.Contains("Exception"))
            {
                errors.Add(message + "\n" + stack);
            }
        };
        Application.logMessageReceived += onLog;
        try
        {
            DropModel used = SquarePosition.New(x, 3).squareModel.container.drop;
            Vector2 from = BoardManager.Instance.SquarePositionToRealGlobalPosition(SquarePosition.New(x, 3));
            Vector2 to = BoardManager.Instance.SquarePositionToRealGlobalPosition(SquarePosition.New(x + dx, 3 + dy));
            // A double tap (two drags of no length) or a swap onto the neighbour.
            GameFixture.Input(FormattableString.Invariant($"drag Board {to.x - from.x} {to.y - from.y} {from.x} {from.y}"));
            if (dx == 0 && dy == 0)
            {
                GameFixture.Input(FormattableString.Invariant($"drag Board 0 0 {from.x} {from.y}"));
            }
            WaitForBoard();
            Assert.True(errors.Count == 0, kind + ": " + string.Join("\n", errors));
            Assert.Equal(9, LimitManager.Instance.GetRemainingMoves());
            Assert.InRange(TargetManager.Instance.currentTargets[0].current, color1Hit, 30);
            // Boxes fall only to matches and neighbours' hits (BoxObstacleModel), so only the plane's landing takes the box.
            Assert.Equal(kind == "plane" ? 1 : 0, TargetManager.Instance.currentTargets[1].current);
            Assert.Equal(kind == "plane", !SquarePosition.New(3, 1).squareModel.HasObstacle());
            Assert.DoesNotContain(levels.currentLevel.squares.Values, square => square.HasDrop() && square.container.drop == used);
            Assert.All(levels.currentLevel.squares.Values.Where(square => square.type == SquareType.Base),
                square => Assert.True(square.HasObstacle() || square.HasDrop() && square.container.stable));
        }
        finally
        {
            Application.logMessageReceived -= onLog;
            levels.editorLevelData = null;
        }
    }

    /// <summary>
    /// Level 5 with the double planes booster picked: at its start the booster's planes fly across the board, then the
    /// board opens for play; the first move spends the booster, and the level goes on.
    /// </summary>
    [Fact]
    public void TheDoublePlanesBoosterFliesItsPlanesAndTheLevelGoesOn()
    {
        if (GameFixture.Project == null)
        {
            GameFixture.Load("Match3Scene", 1f);
        }
        var score = GameFixture.Resolve<MockScoreManager>();
        var inventory = GameFixture.Resolve<com.calnero.managers.inventoryManager.InventoryManager>();
        LevelManager levels = GameFixture.Resolve<LevelManager>();
        int playerLevel = score.GetLevel();
        int planes = inventory.GetValue(ExchangeType.Booster, (int)BoosterType.DoublePlanes);
        inventory.Process(new com.calnero.managers.exchangeManager.ExchangeData(ExchangeType.Booster, (int)BoosterType.DoublePlanes, 1 - planes), 200004);
        score.SetLevelCheat(5);
        levels.selectedBoostersToLoad.Add(BoosterType.DoublePlanes, false);
        try
        {
            AssertNoError(() =>
            {
                GameFixture.Load("Match3Scene", 2f);
                Match3.DoublePlaneAnimationComponent flight = null;
                for (int i = 0; i < 20 && flight == null; i++)
                {
                    GameFixture.RunSeconds(0.25f);
                    flight = UnityEngine.Object.FindObjectOfType<Match3.DoublePlaneAnimationComponent>();
                }
                Assert.NotNull(flight);
                Vector3 from = flight.transform.position;
                GameFixture.RunSeconds(0.5f);
                Assert.True(flight.transform.position.x > from.x && flight.transform.position.y > from.y);
                WaitForBoard();
                Assert.False(StateManager.Instance.IsUserActionsLocked());
                PlayLevel(towardTargets: true, moves: 1);
                Assert.Equal(0, inventory.GetValue(ExchangeType.Booster, (int)BoosterType.DoublePlanes));
                Assert.Equal(levels.currentLevelData.moveLimit - 1, LimitManager.Instance.GetRemainingMoves());
            });
        }
        finally
        {
            levels.selectedBoostersToLoad.Clear();
            score.SetLevelCheat(playerLevel);
        }
    }
}
