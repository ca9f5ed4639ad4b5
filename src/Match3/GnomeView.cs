/*
 * Shows one of six gnome sprite renderers for a gnome type, and moves all six between the board
 * and UI sorting layers. SetGnomeType returns them to the board layer, hides every child, then
 * shows the matching renderer. It records that renderer as activeSprite, which GnomeController
 * reads to play animations.
 */
namespace Match3{
  using System;
  using DG.Tweening;
  using UnityEngine;
  using Random = UnityEngine.Random;

  public class GnomeView : MonoBehaviour {
    public SpriteRenderer gnome2x1H;
    public SpriteRenderer gnome2x1V;
    public SpriteRenderer gnome3x1H;
    public SpriteRenderer gnome3x1V;
    public SpriteRenderer gnome5x2H;
    public SpriteRenderer gnome5x2V;

    /// <summary>
    /// Set only by SetGnomeType. For None it keeps whichever renderer an earlier call chose, even
    /// though all children are hidden.
    /// </summary>
    [NonSerialized]
    public SpriteRenderer activeSprite;
    
    [NonSerialized]
    public GnomeType type;

    public void SetGnomeType(GnomeType type) {
      this.type = type;
      BringToWorld();

      // Hiding every child, not just the chosen one, keeps the sprite of an earlier type from
      // staying visible.
      foreach (Transform child in transform) {
        child.gameObject.SetActive(false);
      }

      switch (type) {
      case GnomeType.None:
        break;
      case GnomeType.Gnome2x1H:
        gnome2x1H.gameObject.SetActive(true);
        activeSprite = gnome2x1H;
        break;
      case GnomeType.Gnome2x1V:
        gnome2x1V.gameObject.SetActive(true);
        activeSprite = gnome2x1V;
        break;
      case GnomeType.Gnome3x1H:
        gnome3x1H.gameObject.SetActive(true);
        activeSprite = gnome3x1H;
        break;
      case GnomeType.Gnome3x1V:
        gnome3x1V.gameObject.SetActive(true);
        activeSprite = gnome3x1V;
        break;
      case GnomeType.Gnome5x2H:
        gnome5x2H.gameObject.SetActive(true);
        activeSprite = gnome5x2H;
        break;
      case GnomeType.Gnome5x2V:
        gnome5x2V.gameObject.SetActive(true);
        activeSprite = gnome5x2V;
        break;
      }
    }

    /// <summary>
    /// Only the three H types count, so None and the V types return false and GnomeController plays
    /// the Vertical clip for them.
    /// </summary>
    public bool IsHorizontal() {
      return type == GnomeType.Gnome2x1H || 
             type == GnomeType.Gnome3x1H || 
             type == GnomeType.Gnome5x2H;
    }

    /// <summary>
    /// Sets layer and order on all six renderers, active or not, so any type chosen later already
    /// draws on the board layer at order 20.
    /// </summary>
    public void BringToWorld() {
      gnome2x1H.sortingLayerName = "Match3.Board";
      gnome2x1V.sortingLayerName = "Match3.Board";
      gnome3x1H.sortingLayerName = "Match3.Board";
      gnome3x1V.sortingLayerName = "Match3.Board";
      gnome5x2H.sortingLayerName = "Match3.Board";
      gnome5x2V.sortingLayerName = "Match3.Board";

      gnome2x1H.sortingOrder = 20;
      gnome2x1V.sortingOrder = 20;
      gnome3x1H.sortingOrder = 20;
      gnome3x1V.sortingOrder = 20;
      gnome5x2H.sortingOrder = 20;
      gnome5x2V.sortingOrder = 20;
    }

    /// <summary>
    /// Because SetGnomeType calls BringToWorld, a later type change moves the gnome back from this
    /// UI layer to the board layer.
    /// </summary>
    public void BringToUI() {
      gnome2x1H.sortingLayerName = "Match3.UI";
      gnome2x1V.sortingLayerName = "Match3.UI";
      gnome3x1H.sortingLayerName = "Match3.UI";
      gnome3x1V.sortingLayerName = "Match3.UI";
      gnome5x2H.sortingLayerName = "Match3.UI";
      gnome5x2V.sortingLayerName = "Match3.UI";

      gnome2x1H.sortingOrder = 10001;
      gnome2x1V.sortingOrder = 10001;
      gnome3x1H.sortingOrder = 10001;
      gnome3x1V.sortingOrder = 10001;
      gnome5x2H.sortingOrder = 10001;
      gnome5x2V.sortingOrder = 10001;
    }
  }
}
