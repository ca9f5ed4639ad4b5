/*
 * Tests two cheats by setting each up as the cheat popup does, pressing its named buttons and
 * checking the result. Cheat<T> loads the main scene, picks the one cheat of type T from
 * CheatManager, injects a throwaway CheatView from the scene's container and hands it the cheat.
 * Press looks up a button argument by its prefixed label and runs its callback. Both tests restore
 * what they changed in a finally block.
 */
using System.Linq;
using com.calnero.managers.cheatManager;
using com.calnero.puzzlecafe;
using UnityEngine;
using Xunit;

/// <summary>
/// Plain slips mended in the game's own classes (outside Match3), each driven as its callers do.
/// </summary>
public class SlipRestTests
{
    private static T Cheat<T>() where T : BaseCheat
    {
        GameFixture.Load("MainScene", 1f);
        // Single() throws unless the list holds exactly one cheat of type T, so a missing or
        // duplicated cheat fails here.
        var cheat = GameFixture.Resolve<CheatManager>().GetCheatList().OfType<T>().Single();
        // As the cheat popup picks it: injected from the scene's container, then prepared.
        var view = new GameObject("CheatView").AddComponent<CheatView>();
        GameFixture.Scene.InjectGameObject(view.gameObject);
        view.SetCheat(cheat);
        Object.Destroy(view.gameObject);
        return cheat;
    }

    /// <summary>
    /// Buttons are keyed by CheatArgumentHelper.PrefixButton plus their label; an unknown label
    /// throws KeyNotFoundException, and another argument kind under that key fails the cast.
    /// </summary>
    private static void Press(BaseCheat cheat, string key)
    {
        ((CheatArgumentButton)cheat.argumentDictionary[CheatArgumentHelper.PrefixButton + key]).Callback();
    }

    [Fact]
    public void CameraZoomCheatButtonsDoWhatTheySay()
    {
        var cheat = Cheat<CheatCameraZoom>();
        var camera = Camera.main.GetComponent<IsometricCamera>();
        // Saved before any button changes them, so the finally block can put back the camera's own
        // limits for later tests.
        Vector2 zoom = camera.ZoomLimit, soft = camera.ZoomSoftLimit;
        try
        {
            Press(cheat, "Disable Zoom Limits");
            Assert.Equal(new Vector2(0, 100), camera.ZoomLimit);
            Assert.Equal(new Vector2(0, 100), camera.ZoomSoftLimit);
            Press(cheat, "Restore Defaults");
            var config = GameFixture.Resolve<GameConfigurationManager>();
            Assert.Equal(new Vector2(config.GetFloatConfiguration("Camera.ZoomLevel.HardMin"),
                config.GetFloatConfiguration("Camera.ZoomLevel.HardMax")), camera.ZoomLimit);
            Assert.Equal(new Vector2(config.GetFloatConfiguration("Camera.ZoomLevel.SoftMin"),
                config.GetFloatConfiguration("Camera.ZoomLevel.SoftMax")), camera.ZoomSoftLimit);
            // Rules out restored limits that happen to equal (0, 100), which would let the checks
            // above pass without a real restore.
            Assert.NotEqual(new Vector2(0, 100), camera.ZoomLimit);
        }
        finally
        {
            camera.ZoomLimit = zoom;
            camera.ZoomSoftLimit = soft;
        }
    }

    [Fact]
    public void AreaTintCheatDarkensAndLightens()
    {
        var cheat = Cheat<CheatAreaTint>();
        var areas = GameFixture.Resolve<AreaLoader>().GetAllAreas();
        Assert.NotEmpty(areas);
        // One sprite in every area, as the area art would hold (the rooms here are blank).
        var renderers = areas.Select(a =>
        {
            var art = new GameObject("Art").AddComponent<SpriteRenderer>();
            art.transform.SetParent(a.transform);
            return art;
        }).ToList();
        try
        {
            Press(cheat, "Darken All");
            cheat.ApplyCheat();
            Assert.All(renderers, r => Assert.NotEqual(Color.white, r.color));
            Press(cheat, "Lighten All");
            cheat.ApplyCheat();
            Assert.All(renderers, r => Assert.Equal(Color.white, r.color));
        }
        finally
        {
            // Object.Destroy removes the added sprites only at the end of the frame.
            renderers.ForEach(r => Object.Destroy(r.gameObject));
        }
    }
}
