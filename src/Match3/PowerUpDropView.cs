/*
 * Sets a power-up drop's rotation root from its type: vertical fireworks get -90 degrees around Z,
 * and every other type gets identity. The RotateSprites overloads apply their rotation on top of
 * that base, not on top of the previous rotation.
 */
namespace Match3{
  using UnityEngine;

  public class PowerUpDropView : DropView {
    public Transform rotationRoot;

    public override void RefreshView() {
      base.RefreshView();

      switch (model.type) {
      case DropType.FireworkVertical:
        rotationRoot.localRotation = Quaternion.identity;
        rotationRoot.Rotate(0, 0, -90);
        break;
      default:
        rotationRoot.localRotation = Quaternion.identity;
        break;
      }
    }

    public override void ResetSpriteRotations() {
      switch (model.type) {
      case DropType.FireworkVertical:
        rotationRoot.localRotation = Quaternion.identity;
        rotationRoot.Rotate(0, 0, -90);
        break;
      default:
        rotationRoot.localRotation = Quaternion.identity;
        break;
      }
    }

    /// <summary>
    /// Example: a vertical firework rotated by 30 ends at -90 + 30 = -60 degrees around Z. Any
    /// other type ends at 30.
    /// </summary>
    public override void RotateSprites(float degree) {
      ResetSpriteRotations();
      rotationRoot.Rotate(0, 0, degree);
    }

    public override void RotateSprites(Vector3 degrees) {
      ResetSpriteRotations();
      rotationRoot.Rotate(degrees);
    }
  }
}
