/*
 * Plays cutscenes in the test scenes through GameFixture. Each test loads a scene and resolves
 * CutsceneManager from its container. It then plays a cutscene, either through the scene's own
 * canvas controls or by handing the manager CutsceneData built with Command and Data. Game time is
 * advanced with RunSeconds, and the test checks which commands have completed. Find and Path
 * locate scene objects by name or by the tail of their hierarchy path, so assertions can reach UI
 * created at run time, such as the dialog window. Each assertion reads state at the moment reached
 * by the RunSeconds calls before it, so the order and lengths of those calls matter.
 */
using System.Collections.Generic;
using System.Linq;
using com.calnero.localization;
using RSG;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Zenject;

/// <summary>The cutscene tools: a cutscene played in CutsceneTestScene, and the rules its commands run by.</summary>
public class CutsceneTests
{
    /// <summary>
    /// Returns the last active GameObject whose name equals path, or whose full path from its root
    /// ends with "/" plus path, and null when none matches. FindObjectsOfType skips inactive
    /// objects, so a hidden window or child is not found.
    /// </summary>
    private static GameObject Find(string path)
    {
        return Object.FindObjectsOfType<Transform>().Select(t => t.gameObject)
            .LastOrDefault(g => g.name == path || Path(g.transform).EndsWith("/" + path));
    }

    /// <summary>
    /// Builds the hierarchy path from the root down by recursing on parent: for example, a text
    /// under Speech under a root DialogWindow(Clone) gives "DialogWindow(Clone)/Speech/text".
    /// </summary>
    private static string Path(Transform t)
    {
        return t.parent == null ? t.name : Path(t.parent) + "/" + t.name;
    }

    /// <summary>
    /// One command with a single parameter; requirements lists the ids of commands that must
    /// complete before it starts, e.g. Command(2, "CutsceneWait", "Duration", "0.2", 1) waits for
    /// command 1.
    /// </summary>
    private static CutsceneCommandData Command(int id, string name, string key, string value, params int[] requirements)
    {
        var command = new CutsceneCommandData { id = id, commandName = name, requirements = requirements.ToList() };
        command.parameters.Add(key, value);
        return command;
    }

    /// <summary>
    /// Wraps the commands, in the given order, into a cutscene of the given name for
    /// PlayCutSceneByData.
    /// </summary>
    private static CutsceneData Data(string name, params CutsceneCommandData[] commands)
    {
        var data = new CutsceneData(-1, name);
        data.data = commands.ToList();
        return data;
    }

    [Fact]
    public void CutscenePlaysToItsEndInTheTestScene()
    {
        GameFixture.Load("CutsceneTestScene", 2f);
        var manager = GameFixture.Resolve<CutsceneManager>();
        var signals = new List<bool>();
        // Records IsStarted of each CutsceneSignal, so the final check expects exactly one start
        // followed by one end.
        GameFixture.Resolve<SignalBus>().Subscribe<CutsceneSignal>(s => signals.Add(s.IsStarted));
        var localization = GameFixture.Resolve<LocalizationManager>();
        Dialog dialog = GameFixture.Resolve<DialogManager>().Dialogs.GetDialogById("dialog_1");

        GameFixture.Input("type CutsceneTestCanvas/cutsceneNameEnter IntroDialog");
        GameFixture.Input("tap CutsceneTestCanvas/playLocalCutsceneButton");
        GameFixture.RunSeconds(1.5f);
        // After 1.5 s the cutscene still runs; while it runs the play button is disabled and both
        // characters are in the scene.
        Assert.True(manager.IsAnyCutsceneRunning());
        Assert.False(Find("CutsceneTestCanvas/playLocalCutsceneButton").GetComponent<Button>().interactable);
        Assert.NotNull(Find("Meg"));
        Assert.NotNull(Find("Ben"));

        // The dialog waits for the user: each line is shown until a tap (the first tap finishes the typing).
        var shown = new List<string>();
        // At most ten taps, 0.7 s apart; a text is recorded only when it differs from the last one
        // recorded, so a tap that only finishes the typing adds nothing.
        for (int i = 0; i < 10 && manager.IsAnyCutsceneRunning(); i++)
        {
            GameObject speech = Find("DialogWindow(Clone)/Speech/text");
            if (speech != null && shown.LastOrDefault() != speech.GetComponent<TMPro.TMP_Text>().text)
            {
                shown.Add(speech.GetComponent<TMPro.TMP_Text>().text);
            }
            GameFixture.Input("tap NextButton");
            GameFixture.RunSeconds(0.7f);
        }
        // The expected lines are the dialog's speeches sorted by order and localized with
        // PlayerName and PetName filled by empty strings.
        Assert.Equal(dialog.speechs.OrderBy(s => s.order).Select(s => localization.GetLocalizedString(s.text, "PlayerName", "", "PetName", "")), shown);
        Assert.False(manager.IsAnyCutsceneRunning());
        Assert.Null(manager.currentCutscene);
        Assert.Equal(new[] { true, false }, signals);
        Assert.True(Find("CutsceneTestCanvas/playLocalCutsceneButton").GetComponent<Button>().interactable);
    }

    [Fact]
    public void CommandsStartWhenWhatTheyRequireHasCompletedAndIdleOnlyCommandsAreLeftOut()
    {
        GameFixture.Load("CutsceneTestScene", 1f);
        var manager = GameFixture.Resolve<CutsceneManager>();
        bool done = false;
        manager.PlayCutSceneByData(Data("Order",
            Command(1, "CutsceneWait", "Duration", "0.4"),
            Command(2, "CutsceneWait", "Duration", "0.2", 1),
            Command(3, "CutsceneWait", "Duration", "0.1"),
            Command(4, "MakeMatch3Conclusion", "Unused", "", 3))).Then(() => done = true);
        Cutscene cutscene = manager.currentCutscene;
        // One character per command in commandList: its id when completed, else a dot, so "1.34"
        // means only command 2 is still open.
        System.Func<string> completed = () => string.Concat(cutscene.commandList.Select(c => c.IsCompleted ? c.commandData.id.ToString() : "."));

        // At 0.2 s command 3 (0.1 s) is done, and 4, which requires only 3, is done as well; 1
        // needs 0.4 s, and 2 cannot start before 1 ends.
        GameFixture.RunSeconds(0.2f);
        Assert.Equal("..34", completed());
        // At 0.5 s command 1 is done; 2 started near 0.4 s and needs 0.2 s, so it ends near 0.6 s
        // and the cutscene stays current.
        GameFixture.RunSeconds(0.3f);
        Assert.Equal("1.34", completed());
        Assert.False(done);
        Assert.Same(cutscene, manager.currentCutscene);
        // At 0.8 s all four are done, the promise has resolved and the manager holds no cutscene.
        GameFixture.RunSeconds(0.3f);
        Assert.Equal("1234", completed());
        Assert.True(done);
        Assert.Equal(Cutscene.State.Completed, cutscene.CurrentState);
        Assert.Null(manager.currentCutscene);

        // While one cutscene is current another is not taken, and the current one cannot be started twice.
        manager.PlayCutSceneByData(Data("Long", Command(1, "CutsceneWait", "Duration", "5")));
        Cutscene running = manager.currentCutscene;
        System.Exception rejected = null;
        // The second play is rejected through the promise's Catch instead of replacing the running
        // cutscene.
        manager.PlayCutSceneByData(Data("Other", Command(1, "CutsceneWait", "Duration", "0.1"))).Catch(e => rejected = e);
        Assert.Same(running, manager.currentCutscene);
        Assert.NotNull(rejected);
        // Skipping ends the 5 s wait, so 0.1 s later no cutscene is current.
        manager.SkipCutscene();
        GameFixture.RunSeconds(0.1f);
        Assert.Null(manager.currentCutscene);
    }

    [Fact]
    public void AWaitOfNoDurationAndADishForACharacterWithNoSeatCompleteAtOnce()
    {
        GameFixture.Load("CutsceneTestScene", 1f);
        var manager = GameFixture.Resolve<CutsceneManager>();
        // Ben's dish follows the zero wait; both must complete within the single 0.5 s run.
        var dish = Command(2, "CharacterPutDish", "CharacterName", "Ben", 1);
        dish.parameters.Add("FoodId", "1");
        bool done = false;
        manager.PlayCutSceneByData(Data("NoWait", Command(1, "CutsceneWait", "Duration", "0"), dish)).Then(() => done = true);
        GameFixture.RunSeconds(0.5f);
        Assert.True(done);
        Assert.Null(manager.currentCutscene);
    }

    [Fact]
    public void SkippingFinishesWaitsAtOnceButADialogStillWaitsForTheUser()
    {
        GameFixture.Load("CutsceneTestScene", 1f);
        var manager = GameFixture.Resolve<CutsceneManager>();
        bool done = false;
        manager.PlayCutSceneByData(Data("SkipTest",
            Command(1, "CutsceneWait", "Duration", "5"),
            Command(2, "StartDialog", "DialogId", "dialog_1", 1),
            Command(3, "CutsceneWait", "Duration", "5", 2))).Then(() => done = true);
        Cutscene cutscene = manager.currentCutscene;
        // The skip comes 0.2 s into the first 5 s wait.
        GameFixture.RunSeconds(0.2f);
        manager.SkipCutscene();
        GameFixture.RunSeconds(1.5f);

        // The wait is skipped; the dialog (not skippable) runs as in play and holds the cutscene.
        Assert.True(cutscene.commandList[0].IsCompleted);
        Assert.False(cutscene.commandList[1].IsCompleted);
        Assert.False(done);
        Assert.NotNull(Find("DialogWindow(Clone)/Speech"));
        // Taps through the dialog, at most ten times, until command 2 completes.
        for (int i = 0; i < 10 && !cutscene.commandList[1].IsCompleted; i++)
        {
            GameFixture.Input("tap NextButton");
            GameFixture.RunSeconds(0.7f);
        }
        // The wait after the dialog is skipped too: the cutscene ends with the dialog, not 5 s later.
        Assert.True(cutscene.commandList[1].IsCompleted);
        // 0.1 s is far below the last wait's 5 s, so done here shows that skip mode still holds
        // after the dialog.
        GameFixture.RunSeconds(0.1f);
        Assert.True(done);
        Assert.True(cutscene.commandList.All(c => c.IsCompleted));
        Assert.Equal(ExecutionMode.Skip, cutscene.ExecutionMode);
    }

    [Fact]
    public void TheAfterScenesOfTwoQuestsPlayToTheirEndInTheTestScene()
    {
        GameFixture.Load("CutsceneTestScene", 1f);
        var manager = GameFixture.Resolve<CutsceneManager>();
        // Only messages logged as exceptions are kept; any one of them fails the test at the end.
        var errors = new List<string>();
        Application.LogCallback onLog = (message, trace, type) =>
        {
            if (type == LogType.Exception)
            {
                errors.Add(message);
            }
        };
        Application.logMessageReceived += onLog;
        try
        {
            // The shipped cutscenes, not the content server's.
            GameFixture.Input("tap CutsceneTestCanvas/workLocalToggle");
            Assert.True(Find("CutsceneTestCanvas/workLocalToggle").GetComponent<Toggle>().isOn);
            // For quest 1 the expected name is "Task101Post", for quest 2 "Task201Post"; each gets
            // 4 s to complete and must leave the play button usable again.
            foreach (int quest in new[] { 1, 2 })
            {
                GameFixture.Input("type CutsceneTestCanvas/questId " + quest);
                GameFixture.Input("tap CutsceneTestCanvas/progressGetPost");
                GameFixture.RunSeconds(0.2f);
                Cutscene cutscene = manager.currentCutscene;
                Assert.Equal("Task" + quest + "01Post", cutscene.CutsceneName);
                Assert.Contains(cutscene.commandList, c => c is CollectEarning);
                GameFixture.RunSeconds(4f);
                Assert.Equal(Cutscene.State.Completed, cutscene.CurrentState);
                Assert.True(Find("CutsceneTestCanvas/playLocalCutsceneButton").GetComponent<Button>().interactable);
            }
        }
        finally
        {
            // Removed in finally, so a failed assertion does not leave the handler collecting logs
            // of later tests.
            Application.logMessageReceived -= onLog;
        }
        Assert.Empty(errors);
    }

    [Fact]
    public void CutsceneEditorSceneLoadsEveryCafeArea()
    {
        GameFixture.Load("CutsceneEditorSceneFixed", 2f);
        // Both sides are sorted area numbers, so the check needs exactly one MapAreaComponent per
        // listed area and no extra ones; NotEmpty keeps two empty lists from passing.
        var areas = GameFixture.Resolve<AreaDataManager>().GetAreaList().Select(a => a.areaNo).OrderBy(n => n);
        Assert.NotEmpty(areas);
        Assert.Equal(areas, Object.FindObjectsOfType<MapAreaComponent>().Select(a => a.AreaNo).OrderBy(n => n));
    }
}
