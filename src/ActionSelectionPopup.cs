/*
 * Debug popup that chooses what a tap on the board will do. Each button handler sets the
 * BoardManager hammer colliders, writes one DebugActionMode into DebugManager.Instance.actionMode,
 * and then hides the popup through CloseButtonClick. The chosen mode is stored in DebugManager,
 * not in the popup, so it stays in effect after the popup closes. Swap is the only handler that
 * switches the hammer colliders off; every other handler switches them on.
 */
using Match3;
using UnityEngine;

public class ActionSelectionPopup : BasePopup
{
    /// <summary>
    /// Plays no show animation, so the popup appears in its final state as soon as it is shown.
    /// </summary>
    public override void PlayShowAnimation(System.Action callback = null)
    {
    }

    /// <summary>
    /// Hiding has no animation, so the callback runs at once, inside this call, and anything
    /// chained to the hide continues before PlayHideAnimation returns.
    /// </summary>
    public override void PlayHideAnimation(System.Action callback = null)
    {
        callback?.Invoke();
    }

    /// <summary>
    /// Swap is the only mode that turns the hammer colliders off, so choosing Swap after any other
    /// mode resets them.
    /// </summary>
    public void SwapButtonClick()
    {
        BoardManager.Instance.ToggleHammerColliders(false);
        DebugManager.Instance.actionMode = DebugActionMode.Swap;
        // Closing comes last, so the new mode is already stored by the time the popup hides.
        CloseButtonClick();
    }

    /// <summary>
    /// The handlers from here down follow one order: colliders on, mode set, popup hidden. Adding a
    /// mode means adding a DebugActionMode value and a handler of the same shape wired to a button.
    /// </summary>
    public void EraseButtonClick()
    {
        BoardManager.Instance.ToggleHammerColliders(true);
        BoardManager.Instance.ToggleHammerColliders(true);
        DebugManager.Instance.actionMode = DebugActionMode.EraseAll;
        CloseButtonClick();
    }

    /// <summary>
    /// EraseDrop is a separate mode from EraseAll.
    /// </summary>
    public void EraseDropButtonClick()
    {
        BoardManager.Instance.ToggleHammerColliders(true);
        DebugManager.Instance.actionMode = DebugActionMode.EraseDrop;
        CloseButtonClick();
    }

    /// <summary>
    /// Hammer and RainbowHammer are separate modes, each with its own handler.
    /// </summary>
    public void HammerButtonClick()
    {
        BoardManager.Instance.ToggleHammerColliders(true);
        DebugManager.Instance.actionMode = DebugActionMode.Hammer;
        CloseButtonClick();
    }

    public void RainbowHammerButtonClick()
    {
        BoardManager.Instance.ToggleHammerColliders(true);
        DebugManager.Instance.actionMode = DebugActionMode.RainbowHammer;
        CloseButtonClick();
    }

    public void PlaneButtonClick()
    {
        BoardManager.Instance.ToggleHammerColliders(true);
        DebugManager.Instance.actionMode = DebugActionMode.Plane;
        CloseButtonClick();
    }

    /// <summary>
    /// The horizontal and vertical firework variants are separate modes, each with its own button.
    /// </summary>
    public void FireworkHButtonClick()
    {
        BoardManager.Instance.ToggleHammerColliders(true);
        DebugManager.Instance.actionMode = DebugActionMode.FireworkH;
        CloseButtonClick();
    }

    public void FireworkVButtonClick()
    {
        BoardManager.Instance.ToggleHammerColliders(true);
        DebugManager.Instance.actionMode = DebugActionMode.FireworkV;
        CloseButtonClick();
    }

    public void BombButtonClick()
    {
        BoardManager.Instance.ToggleHammerColliders(true);
        DebugManager.Instance.actionMode = DebugActionMode.Bomb;
        CloseButtonClick();
    }

    public void RainbowButtonClick()
    {
        BoardManager.Instance.ToggleHammerColliders(true);
        DebugManager.Instance.actionMode = DebugActionMode.Rainbow;
        CloseButtonClick();
    }

    public void RandomDropButtonClick()
    {
        BoardManager.Instance.ToggleHammerColliders(true);
        DebugManager.Instance.actionMode = DebugActionMode.RandomDrop;
        CloseButtonClick();
    }

    public void ObstacleButtonClick()
    {
        BoardManager.Instance.ToggleHammerColliders(true);
        DebugManager.Instance.actionMode = DebugActionMode.Obstacle;
        CloseButtonClick();
    }

    /// <summary>
    /// The board-object modes from here on (ice cube, chain, coconut, stone, barrel and the rest)
    /// each set just their own DebugActionMode value.
    /// </summary>
    public void IceCubeButtonClick()
    {
        BoardManager.Instance.ToggleHammerColliders(true);
        DebugManager.Instance.actionMode = DebugActionMode.IceCube;
        CloseButtonClick();
    }
    
    public void ChainButtonClick()
    {
        BoardManager.Instance.ToggleHammerColliders(true);
        DebugManager.Instance.actionMode = DebugActionMode.Chain;
        CloseButtonClick();
    }

    public void CoconutButtonClick()
    {
        BoardManager.Instance.ToggleHammerColliders(true);
        DebugManager.Instance.actionMode = DebugActionMode.Coconut;
        CloseButtonClick();
    }

    public void StoneButtonClick()
    {
        BoardManager.Instance.ToggleHammerColliders(true);
        DebugManager.Instance.actionMode = DebugActionMode.Stone;
        CloseButtonClick();
    }

    public void BarrelButtonClick()
    {
        BoardManager.Instance.ToggleHammerColliders(true);
        DebugManager.Instance.actionMode = DebugActionMode.Barrel;
        CloseButtonClick();
    }

    /// <summary>
    /// The double and single Breadster variants are distinct modes, so each needs its own button.
    /// </summary>
    public void BreadsterDoubleButtonClick()
    {
        BoardManager.Instance.ToggleHammerColliders(true);
        DebugManager.Instance.actionMode = DebugActionMode.BreadsterDouble;
        CloseButtonClick();
    }

    public void BreadsterSingleButtonClick()
    {
        BoardManager.Instance.ToggleHammerColliders(true);
        DebugManager.Instance.actionMode = DebugActionMode.BreadsterSingle;
        CloseButtonClick();
    }

    public void HoneyButtonClick()
    {
        BoardManager.Instance.ToggleHammerColliders(true);
        DebugManager.Instance.actionMode = DebugActionMode.Honey;
        CloseButtonClick();
    }

    public void AlmondButtonClick()
    {
        BoardManager.Instance.ToggleHammerColliders(true);
        DebugManager.Instance.actionMode = DebugActionMode.Almond;
        CloseButtonClick();
    }

    public void CandleButtonClick()
    {
        BoardManager.Instance.ToggleHammerColliders(true);
        DebugManager.Instance.actionMode = DebugActionMode.Candle;
        CloseButtonClick();
    }

    /// <summary>
    /// IceCream and IceCreamSpecial are separate modes with separate handlers.
    /// </summary>
    public void IceCreamButtonClick()
    {
        BoardManager.Instance.ToggleHammerColliders(true);
        DebugManager.Instance.actionMode = DebugActionMode.IceCream;
        CloseButtonClick();
    }
    
    public void IceCreamSpecialButtonClick()
    {
        BoardManager.Instance.ToggleHammerColliders(true);
        DebugManager.Instance.actionMode = DebugActionMode.IceCreamSpecial;
        CloseButtonClick();
    }

    /// <summary>
    /// The four wall handlers differ only in the side they store: left, right, bottom or up.
    /// </summary>
    public void WallLeftButtonClick()
    {
        BoardManager.Instance.ToggleHammerColliders(true);
        DebugManager.Instance.actionMode = DebugActionMode.WallLeft;
        CloseButtonClick();
    }

    public void WallRightButtonClick()
    {
        BoardManager.Instance.ToggleHammerColliders(true);
        DebugManager.Instance.actionMode = DebugActionMode.WallRight;
        CloseButtonClick();
    }

    public void WallBottomButtonClick()
    {
        BoardManager.Instance.ToggleHammerColliders(true);
        DebugManager.Instance.actionMode = DebugActionMode.WallBottom;
        CloseButtonClick();
    }

    public void WallUpButtonClick()
    {
        BoardManager.Instance.ToggleHammerColliders(true);
        DebugManager.Instance.actionMode = DebugActionMode.WallUp;
        CloseButtonClick();
    }
    public void JamButtonClick()
    {
        BoardManager.Instance.ToggleHammerColliders(true);
        DebugManager.Instance.actionMode = DebugActionMode.Jam;
        CloseButtonClick();
    }
    public void CarpetButtonClick()
    {
        BoardManager.Instance.ToggleHammerColliders(true);
        DebugManager.Instance.actionMode = DebugActionMode.Carpet;
        CloseButtonClick();
    }
    public void GarlandButtonClick()
    {
        BoardManager.Instance.ToggleHammerColliders(true);
        DebugManager.Instance.actionMode = DebugActionMode.Garland;
        CloseButtonClick();
    }
    /// <summary>
    /// The BlackBox handler uses the same three-step order as the handlers above it.
    /// </summary>
    public void BlackBoxButtonClick()
    {
        BoardManager.Instance.ToggleHammerColliders(true);
        DebugManager.Instance.actionMode = DebugActionMode.BlackBox;
        CloseButtonClick();
    }

    /// <summary>
    /// Every handler calls this last. It hides the popup by type through PopupManager.Hide, which
    /// in turn runs PlayHideAnimation.
    /// </summary>
    public void CloseButtonClick()
    {
        PopupManager.Hide<ActionSelectionPopup>();
    }
}
