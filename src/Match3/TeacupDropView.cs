/*
 * Rotates a teacup drop's rotation root. Each RotateSprites call resets to identity first, so
 * rotations replace each other instead of adding up: two calls of 45 leave the root at 45.
 */
namespace Match3{
  using UnityEngine;

  public class TeacupDropView : DropView {
    public Transform rotationRoot;

    public override void ResetSpriteRotations()
    {
      rotationRoot.localRotation = Quaternion.identity;
    }

    public override void RotateSprites(float degree) {
      rotationRoot.localRotation = Quaternion.identity;
      rotationRoot.Rotate(0, 0, degree);
    }

    public override void RotateSprites(Vector3 degrees) {
      rotationRoot.localRotation = Quaternion.identity;
      rotationRoot.Rotate(degrees);
    }
  }
}
