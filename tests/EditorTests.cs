/*
 * Drives the level editor scene through GameFixture input strings that name UI objects by name or
 * path, then checks the result in two places: what the content server holds, read back through
 * LevelApiRequester, and what EditorLevelManager.GenerateLevel builds from the board on screen.
 * Find, Path and Text resolve those objects. NewBoard, SaveAs and ServerLevels are the steps the
 * tests repeat. The order of steps matters: each prompt is dismissed with PromtOverlay/Button1
 * before the next button is tapped, and RunSeconds gives the board, the panels and the server
 * replies time to arrive before anything is asserted.
 */
using System.Collections.Generic;
using System.Linq;
using Match3;
using Match3Editor;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The level editor (Match3EditorScene): a level edited through its own UI, saved to the content server and loaded back.</summary>
public class EditorTests
{
    /// <summary>
    /// Scans every Transform in the loaded scenes and matches either a bare object name or a path
    /// suffix. A suffix must start at a slash, so "Targets/LimitInput" matches
    /// ".../Targets/LimitInput" but not ".../OtherTargets/LimitInput". The last match wins, and
    /// null comes back when nothing matches.
    /// </summary>
    private static GameObject Find(string path)
    {
        return Object.FindObjectsOfType<Transform>().Select(t => t.gameObject)
            .LastOrDefault(g => g.name == path || Path(g.transform).EndsWith("/" + path));
    }

    private static string Path(Transform t)
    {
        // Builds the slash-joined path from the root down by recursing through parents, for
        // example "Canvas/Targets/LimitInput".
        return t.parent == null ? t.name : Path(t.parent) + "/" + t.name;
    }

    private static string Text(string path)
    {
        // A path with no match reaches GetComponent on null and throws, so a missing label fails
        // the test here.
        return Find(path).GetComponent<Text>().text;
    }

    /// <summary>A new 9x9 board through the editor's New button, its prompt and the size panel.</summary>
    private static void NewBoard()
    {
        GameFixture.Load("Match3EditorScene", 0.5f);
        GameFixture.Input("tap LevelButtons/New");
        // New opens a prompt whose first button confirms it. The size panel's Create button then
        // builds the board at the sliders' starting size, which the first test asserts is 9x9.
        GameFixture.Input("tap PromtOverlay/Button1");
        GameFixture.Input("tap NewLevelPanel/CreateButton");
        // Lets the board be built before any square is tapped.
        GameFixture.RunSeconds(0.2f);
    }

    /// <summary>The levels that the content server holds under a level number, read as the editor's requester reads them.</summary>
    private static List<Level> ServerLevels(string levelNo)
    {
        List<Level> found = null;
        // Read answers through its last callback, so found stays null until the reply arrives
        // during RunSeconds. If no reply comes within that time, NotNull fails.
        new LevelApiRequester().Read(levelNo, null, null, null, null, list => found = list);
        GameFixture.RunSeconds(0.1f);
        Assert.NotNull(found);
        return found;
    }

    private static void SaveAs(string levelNo)
    {
        GameFixture.Input("tap LevelButtons/Save");
        // On a board with no server id, Save opens the server panel for a level number. A board
        // that already has an id gets the update-or-copy prompt instead.
        GameFixture.Input("type ServerLoadPanel/LevelNo " + levelNo);
        GameFixture.Input("tap ServerLoadPanel/SaveButton");
        GameFixture.RunSeconds(0.1f);
    }

    [Fact]
    public void EditedLevelIsSavedToTheContentServerAndLoadsBack()
    {
        NewBoard();
        // A tool is selected first and the next square tap applies it: a Color2 drop at (3,3) and
        // a Box1 obstacle at (5,2).
        GameFixture.Input("tap Tools/Drops/Color2");
        GameFixture.Input("tap Square 3,3");
        GameFixture.Input("tap Tools/Obstacles/Box1");
        GameFixture.Input("tap Square 5,2");
        GameFixture.Input("type Targets/LimitInput 22");
        GameFixture.Input("type Targets/Target1/InputField 30");
        // Two tutorial steps; the first, selected again and edited, keeps its edit when the second is deleted.
        GameFixture.Input("tap LevelButtons/Tutorial");
        GameFixture.Input("tap TutorialPanel/AddDataButton");
        GameFixture.Input("tap TutorialPanel/AddDataButton");
        // Selects steps[0] and edits its key, then deletes steps[1], so exactly one tutorial is
        // saved and its key must be "edited".
        TutorialDataItem[] steps = Object.FindObjectsOfType<TutorialDataItem>();
        steps[0].SelectButton.onClick.Invoke();
        GameFixture.Input("type InputGroup/Key edited");
        steps[1].DestoryButton.onClick.Invoke();
        GameFixture.Input("tap TutorialPanel/CloseButton");
        SaveAs("41");

        // Single also asserts that exactly one level is stored under "41".
        Level saved = ServerLevels("41").Single();
        Assert.StartsWith("41 saved. Panel id:" + saved.id, Text("PromtOverlay/MessageText"));
        Assert.Equal((9, 9, 22), (saved.data.width, saved.data.height, saved.data.moveLimit));
        // The first target's type was never picked, so this is the type a new board gives it.
        Assert.Equal(TargetType.Color1, saved.data.targets.Single().type);
        Assert.Equal(30, saved.data.targets.Single().goal);
        var squares = saved.data.squares.ToDictionary(s => (s.x, s.y));
        // All 9x9 cells are saved, empty ones included. Only the two edited cells carry a drop or
        // an obstacle.
        Assert.Equal(81, squares.Count);
        Assert.Equal(DropType.Color2, squares[(3, 3)].drop.dropType);
        Assert.Equal(ObstacleType.Box1, squares[(5, 2)].obstacles.Single().obstacleType);
        Assert.Equal(2, saved.data.squares.Count(s => s.drop.dropType != DropType.None || s.obstacles.Count > 0));
        Assert.Equal("edited", saved.data.tutorials.Single().bubbleTranslationKey);

        // Loaded back through the server panel: the editor reopens with the level (a one-cell border added).
        GameFixture.Input("tap PromtOverlay/Button1");
        GameFixture.Input("tap LevelButtons/Server");
        GameFixture.Input("type ServerLoadPanel/LevelNo 41");
        GameFixture.Input("tap ServerLoadPanel/LoadButton");
        GameFixture.RunSeconds(0.3f);
        // The loaded board gains a one-cell border, so saved (3,3) becomes Square 4,4 and (5,2)
        // becomes Square 6,3.
        Assert.Equal("22", Find("Targets/LimitInput").GetComponent<InputField>().text);
        Assert.NotNull(Find("Square 4,4/Items/DropLayer"));
        Assert.NotNull(Find("Square 6,3/Items/TopLayer"));
        LevelData again = ServiceLocator.Instance.EditorLevelManager.GenerateLevel();
        // GenerateLevel removes that border again, so the cells must match the saved ones in the
        // same order.
        Assert.Equal(saved.data.squares.Select(s => (s.x, s.y, s.drop.dropType)), again.squares.Select(s => (s.x, s.y, s.drop.dropType)));
    }

    /// <summary>
    /// Two levels set up through the editor's own controls (board size by its sliders, two targets of different types
    /// and the difficulty by their dropdowns) are saved; the server panel lists them and loads each back from the list.
    /// </summary>
    [Fact]
    public void LevelsSetUpBySlidersAndDropdownsAreListedAndLoadBackFromTheList()
    {
        // Each drag moves a slider by an offset. Before Create is tapped, the size is checked
        // through the Create button's text, which must read, for example, "Create7x8".
        var levels = new[]
        {
            (No: "901", Drag: "-16.67 0", Height: "-8.34 0", Size: (7, 8), Targets: new[] { (TargetType.Color2, 30), (TargetType.Box, 7) }, Difficulty: "HardLevel"),
            (No: "902", Drag: "-25 0", Height: "8.34 0", Size: (6, 10), Targets: new[] { (TargetType.Rainbow, 5), (TargetType.Chain, 12) }, Difficulty: "SuperHardLevel"),
        };
        GameFixture.Load("Match3EditorScene", 0.5f);
        foreach (var level in levels)
        {
            GameFixture.Input("tap LevelButtons/New");
            GameFixture.Input("tap PromtOverlay/Button1");
            GameFixture.Input("drag WidthSlider " + level.Drag);
            GameFixture.Input("drag HeightSlider " + level.Height);
            Assert.Equal("Create" + level.Size.Item1 + "x" + level.Size.Item2, Text("NewLevelPanel/ButtonText"));
            GameFixture.Input("tap NewLevelPanel/CreateButton");
            GameFixture.RunSeconds(0.2f);
            for (int i = 0; i < 2; i++)
            {
                GameFixture.Input("tap Target" + (i + 1) + "/Dropdown");
                // The dropdown option is tapped by its displayed text, quoted because the input
                // string separates words with spaces.
                GameFixture.Input("tap \"" + level.Targets[i].Item1 + "\"");
                GameFixture.Input("type Target" + (i + 1) + "/InputField " + level.Targets[i].Item2);
            }
            GameFixture.Input("tap LevelButtons/Save");
            GameFixture.Input("type ServerLoadPanel/LevelNo " + level.No);
            // The difficulty is picked in the save panel. It is checked again when the level is
            // selected from the list and after it is loaded.
            GameFixture.Input("tap LevelDifficultyDropdown");
            GameFixture.Input("tap \"" + level.Difficulty + "\"");
            GameFixture.Input("tap ServerLoadPanel/SaveButton");
            GameFixture.RunSeconds(0.1f);
            Assert.StartsWith(level.No + " saved.", Text("PromtOverlay/MessageText"));
            GameFixture.Input("tap PromtOverlay/Button1");
        }

        foreach (var level in levels)
        {
            GameFixture.Input("tap LevelButtons/Server");
            GameFixture.Input("tap ServerLoadPanel/ClearButton");
            GameFixture.Input("tap ServerLoadPanel/ListButton");
            GameFixture.RunSeconds(0.1f);
            // Only items named 901 or 902 are counted, so other levels on the server do not change
            // the expected 2.
            Assert.Equal(2, Find("ServerLoadPanel/ContentParent").GetComponentsInChildren<ServerLevelItem>().Count(i => i.name == "901" || i.name == "902"));
            // List items are named by level number.
            GameFixture.Input("tap ContentParent/" + level.No);
            Assert.Equal(level.Difficulty, Text("LevelDifficultyDropdown/Label"));
            GameFixture.Input("tap ServerLoadPanel/LoadButton");
            GameFixture.RunSeconds(0.3f);
            LevelData loaded = ServiceLocator.Instance.EditorLevelManager.GenerateLevel();
            Assert.Equal(level.Size, (loaded.width, loaded.height));
            Assert.Equal(level.Targets, loaded.targets.Select(t => (t.type, t.goal)));
            GameFixture.Input("tap LevelButtons/Server");
            // Reopening the server panel still shows the difficulty of the level just loaded.
            // Cancel then closes the panel without loading.
            Assert.Equal(level.Difficulty, Text("LevelDifficultyDropdown/Label"));
            GameFixture.Input("tap ServerLoadPanel/CancelButton");
        }
    }

    [Fact]
    public void SavingAgainUpdatesOrCopiesTheServerLevelAndAMissingLevelIsReported()
    {
        NewBoard();
        SaveAs("43");
        // The first save creates the level, and its id is kept to check that Update reuses it.
        int id = ServerLevels("43").Single().id;
        GameFixture.Input("tap PromtOverlay/Button1");

        // A level that has a server id: Save asks to update it, make a copy, or cancel.
        GameFixture.Input("type Targets/LimitInput 18");
        GameFixture.Input("tap LevelButtons/Save");
        // The prompt's three buttons, in order, are Update, Create New and Cancel.
        Assert.Equal(new[] { "Update", "Create New", "Cancel" }, new[] { 1, 2, 3 }.Select(i => Text("PromtOverlay/Button" + i)));
        GameFixture.Input("tap PromtOverlay/Button1");
        GameFixture.RunSeconds(0.1f);
        Level updated = ServerLevels("43").Single();
        Assert.Equal((id, 18), (updated.id, updated.data.moveLimit));
        Assert.StartsWith("43 updated. Panel id:" + id, Text("PromtOverlay/MessageText"));

        GameFixture.Input("tap PromtOverlay/Button1");
        GameFixture.Input("tap LevelButtons/Save");
        // Button2, Create New, stores a second level under the same number with a new id, so "43"
        // then holds two distinct ids.
        GameFixture.Input("tap PromtOverlay/Button2");
        GameFixture.RunSeconds(0.1f);
        Assert.Equal(2, ServerLevels("43").Select(l => l.id).Distinct().Count());

        GameFixture.Input("tap PromtOverlay/Button1");
        GameFixture.Input("tap LevelButtons/Server");
        // No level is saved under 999, so loading it must show the not-found message.
        GameFixture.Input("type ServerLoadPanel/LevelNo 999");
        GameFixture.Input("tap ServerLoadPanel/LoadButton");
        GameFixture.RunSeconds(0.1f);
        Assert.Equal("999 not found.", Text("PromtOverlay/MessageText"));
    }

    [Fact]
    public void ExportTrimsEmptyOuterLinesAndLoadingItBackGivesTheSameLevel()
    {
        NewBoard();
        GameFixture.Input("tap Tools/Squares/Empty");
        // Empties the left column (x=0), the right column (x=8) and the bottom row (y=0). The top
        // row stays because of the obstacle at (7,8). Square 4,4 is also emptied as an inner gap.
        for (int i = 0; i < 9; i++)
        {
            GameFixture.Input("tap Square 0," + i);
            GameFixture.Input("tap Square 8," + i);
            GameFixture.Input("tap Square " + i + ",0");
        }
        GameFixture.Input("tap Square 4,4");
        GameFixture.Input("tap Tools/Drops/Color3");
        GameFixture.Input("tap Square 3,3");
        GameFixture.Input("tap Tools/Obstacles/Biscuit1");
        GameFixture.Input("tap Square 7,8");
        GameFixture.RunSeconds(0.1f);

        EditorLevelManager editor = ServiceLocator.Instance.EditorLevelManager;
        LevelData level = editor.GenerateLevel();
        // Trimming removes one column on each side and the bottom row: 9x9 becomes 7x8, 56 cells.
        // Every coordinate shifts down by one, so (3,3) becomes (2,2), (7,8) becomes (6,7) and the
        // inner gap (4,4) becomes (3,3), the only None square.
        Assert.Equal((7, 8), (level.width, level.height));
        var squares = level.squares.ToDictionary(s => (s.x, s.y));
        Assert.Equal(56, squares.Count);
        Assert.Equal(DropType.Color3, squares[(2, 2)].drop.dropType);
        Assert.Equal(ObstacleType.Biscuit1, squares[(6, 7)].obstacles.Single().obstacleType);
        Assert.Equal(new[] { (3, 3) }, level.squares.Where(s => s.squareType == SquareType.None).Select(s => (s.x, s.y)));

        // Through the save format (the JSON posted to the content server) and the editor's load, which adds a None border.
        var copy = JsonSupport.LoadFromString<Level>(JsonSupport.Serialize(new Level { levelNo = 44, data = level }));
        // The JSON is serialized twice to rule out drift between passes. ExpandLevelData adds a
        // one-cell border: 9x10, and 56 + 18 + 16 = 90 squares. The drop returns to (3,3).
        LevelData expanded = editor.ExpandLevelData(JsonSupport.LoadFromString<Level>(JsonSupport.Serialize(copy)).data);
        Assert.Equal((9, 10, 56 + 2 * 9 + 2 * 8), (expanded.width, expanded.height, expanded.squares.Count));
        Assert.Equal(DropType.Color3, expanded.squares.Single(s => s.x == 3 && s.y == 3).drop.dropType);
        // Loads the copy into the editor. The board is then regenerated and compared cell by cell,
        // using a string of coordinates, square type, drop and obstacles for each cell.
        editor.New(copy, true);
        GameFixture.RunSeconds(0.2f);
        LevelData again = ServiceLocator.Instance.EditorLevelManager.GenerateLevel();
        Assert.Equal((level.width, level.height, level.moveLimit), (again.width, again.height, again.moveLimit));
        System.Func<LevelData, IEnumerable<string>> cells = d => d.squares.Select(s => s.x + "," + s.y + ":" + s.squareType + "/" + s.drop.dropType
            + "/" + string.Join("+", s.obstacles.Select(o => o.obstacleType)));
        Assert.Equal(cells(level), cells(again));
    }
}
