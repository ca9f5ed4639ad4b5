using System.Collections.Generic;

/// <summary>
/// What each scene holds, as its scene file would: the installer of its SceneContext (null: none) and its
/// objects in order ("Parent/Name" for a child), each with its components. Game types are named (full
/// name), since not every file of src is in the build yet; engine types carry their UnityEngine namespace.
/// A field that the scene would fill is filled by Boot: with the scene's component of its type, or a blank
/// placeholder. Click names a component method that the object's Button calls (a listener the scene
/// file would hold).
/// </summary>
public static class SceneTable
{
    public class SceneObject
    {
        public string Path;
        public string Tag;
        public string Click;
        public string[] Components;
    }

    public class SceneSpec
    {
        public string Installer;
        public SceneObject[] Objects;
    }

    private static SceneObject O(string path, params string[] components)
    {
        return new SceneObject { Path = path, Components = components };
    }

    private static SceneObject Button(string path, string component, string click)
    {
        return new SceneObject { Path = path, Components = new[] { "UnityEngine.UI.Button", component }, Click = click };
    }

    private static SceneObject MainCamera(params string[] components)
    {
        var all = new List<string> { "UnityEngine.Camera" };
        all.AddRange(components);
        return new SceneObject { Path = "Main Camera", Tag = "MainCamera", Components = all.ToArray() };
    }

    private static SceneSpec Scene(string installer, params SceneObject[] objects)
    {
        return new SceneSpec { Installer = installer, Objects = objects };
    }

    private static readonly SceneObject Events = O("EventSystem", "UnityEngine.EventSystems.EventSystem");

    public static readonly Dictionary<string, SceneSpec> Scenes = new Dictionary<string, SceneSpec>
    {
        ["MainScene"] = Scene("MainSceneInstaller",
            O("SceneResourceHolder", "SceneResourceHolder"),
            MainCamera("com.calnero.puzzlecafe.IsometricCameraController"),
            O("MainCanvas", "UnityEngine.Canvas"),
            O("MainCanvas/Hud", "HudController", "Hud", "UnityEngine.CanvasGroup"),
            O("MainCanvas/TaskProgressCanvas", "TaskProgressCanvasController"),
            O("MainCanvas/LeftPanel"),
            O("MainCanvas/SettingsPanel"),
            O("WorldCanvas", "UnityEngine.Canvas"),
            O("Area_1"),
            O("MainSceneLoader", "MainSceneLoader", "MainSceneEventListener", "MainSceneSounds"),
            Events),
        ["Match3Scene"] = Scene(null,
            MainCamera(),
            O("Managers", "Match3.StateManager", "Match3.HintManager", "Match3.LimitManager", "Match3.BoosterManager",
                "Match3.PowerUpManager", "Match3.ObstacleManager", "Match3.CarpetManager", "Match3.ContainerManager",
                "Match3.MatchManager", "Match3.BlockManager", "Match3.JamManager", "Match3.GravityManager",
                "Match3.SpawnManager", "Match3.WallManager", "Match3.DebugManager", "Match3.AutoPlayManager",
                "Match3.ShuffleManager", "Match3.DropManager", "Match3.PlayerControlManager", "Match3.GnomeManager",
                "Match3.TargetManager", "Match3.PoolManager", "Match3.MetricsManager", "Match3.AnimationTracker",
                "Match3.AudioPool", "Match3.Match3SoundManager", "Match3.Match3TutorialManager", "Match3.TargetSprites"),
            O("Board", "Match3.BoardManager", "Match3.SwapDetector"),
            O("Background", "Match3.Match3BackgroundComponent"),
            O("MainCanvas", "UnityEngine.Canvas"),
            O("MainCanvas/LevelName", "Match3.LevelNameView"),
            O("MainCanvas/Hammer", "Match3.HammerUIComponent"),
            O("MainCanvas/RainbowHammer", "Match3.RainbowHammerUIComponent"),
            Button("MainCanvas/ReturnButton", "Match3.ReturnButton", "ReturnToMainScene"),
            Button("MainCanvas/ReturnToEditorButton", "Match3.ReturnButton", "ReturnToEditor"),
            Events),
        ["Match3EditorScene"] = Scene("Match3EditorSceneInstaller",
            MainCamera(),
            O("Canvas", "UnityEngine.Canvas"),
            O("Canvas/ServiceLocator", "Match3Editor.ServiceLocator"),
            O("Canvas/LevelButtons", "Match3Editor.LevelButtons"),
            O("Canvas/SelectionManager", "Match3Editor.SelectionManager"),
            O("Canvas/Edits", "Match3Editor.SmoothieButton", "Match3Editor.CupcakeAmountEdit", "Match3Editor.PortalIndexEdit",
                "Match3Editor.TableClothSizeEdit", "Match3Editor.VisibilitySlider", "Match3Editor.LayerSlider",
                "Match3Editor.TableClothTargetDropdown"),
            Events),
        ["CutsceneTestScene"] = Scene("CutsceneTestSceneInstaller",
            O("SceneResourceHolder", "SceneResourceHolder"),
            MainCamera("com.calnero.puzzlecafe.IsometricCameraController"),
            O("MainCanvas", "UnityEngine.Canvas"),
            O("MainCanvas/CutsceneTestCanvas", "CutsceneTestCanvasController"),
            O("MainCanvas/ItemHint", "CutsceneTestSceneItemHint"),
            O("WorldCanvas", "UnityEngine.Canvas"),
            O("Area_1"),
            O("CutsceneTestSceneLoader", "CutsceneTestSceneLoader"),
            Events),
        ["CutsceneEditorSceneFixed"] = Scene(null,
            MainCamera("com.calnero.puzzlecafe.IsometricCameraController"),
            O("MainCanvas", "UnityEngine.Canvas"),
            O("MainCanvas/UpdatePanel", "CutseneEditor.CSEUpdatePanelAssets"),
            O("MainCanvas/LocatorSelection", "CSELocatorSelectionController"),
            O("WorldCanvas", "UnityEngine.Canvas"),
            O("Area_1"),
            O("CutsceneEditorSceneLoader", "CutsceneEditorSceneLoader"),
            Events),
        ["LevelTestMapScene"] = Scene("LevelTestMapSceneInstaller",
            O("SceneResourceHolder", "SceneResourceHolder"),
            MainCamera("com.calnero.puzzlecafe.IsometricCameraController"),
            O("MainCanvas", "UnityEngine.Canvas"),
            Button("MainCanvas/PlayButton", "LevelTestPlayButton", "StartLevel"),
            O("Area_1"),
            O("LevelTestMapSceneLoader", "LevelTestMapSceneLoader"),
            Events),
    };
}
