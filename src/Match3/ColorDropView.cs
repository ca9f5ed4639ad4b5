/*
 * Picks the sprite a colored drop shows from its model type, after the base view refresh has run.
 */
namespace Match3{
  using UnityEngine;

  public class ColorDropView : DropView {
    public SpriteRenderer dropSpriteRenderer;

    public Sprite color1;
    public Sprite color2;
    public Sprite color3;
    public Sprite color4;
    public Sprite color5;
    public Sprite color6;

    public override void RefreshView() {
      base.RefreshView();

      // Only the six color types change the sprite; any other type leaves the sprite the renderer
      // already had.
      switch (model.type) {
      case DropType.Color1:
        dropSpriteRenderer.sprite = color1;
        break;
      case DropType.Color2:
        dropSpriteRenderer.sprite = color2;
        break;
      case DropType.Color3:
        dropSpriteRenderer.sprite = color3;
        break;
      case DropType.Color4:
        dropSpriteRenderer.sprite = color4;
        break;
      case DropType.Color5:
        dropSpriteRenderer.sprite = color5;
        break;
      case DropType.Color6:
        dropSpriteRenderer.sprite = color6;
        break;
      }
    }
  }
}
