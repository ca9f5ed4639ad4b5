/*
 * Drives a generator's spawn animation. SetPattern passes the spawn pattern to the view, which
 * builds the thumbnails. AnimateSpawn later plays the generator's action clip and the view's spawn
 * animation for one chosen drop or obstacle that has a thumbnail. SetPattern must run first,
 * because HasThumbnail answers from what the view built there.
 */
namespace Match3 {
  using System.Collections.Generic;
  using UnityEngine;

  public class GeneratorController : MonoBehaviour {
    public GeneratorView generatorView;

    public Animator animator;

    SpawnPatternModel spawnPattern;

    public void SetPattern(SpawnPatternModel spawnPattern) {
      this.spawnPattern = spawnPattern;
      generatorView.SetPattern(spawnPattern);
    }

    public void AnimateSpawn(DropType selectedDrop, List<ObstacleType> selectedObstacles) {
      // A qualifying drop wins over all obstacles. Otherwise obstacles are tried in list order and
      // only the first one with a thumbnail animates, so at most one spawn plays per call.
      if (IsGeneratorType(selectedDrop) && generatorView.HasThumbnail(selectedDrop)) {
        animator.Play("Generator_Action", -1, 0);
        // Update(0) applies the restarted state at once, so the clip begins from its first frame
        // in this frame.
        animator.Update(0);
        generatorView.AnimateSpawn(selectedDrop);
      } else {
        foreach (var obstacle in selectedObstacles) {
          if (IsGeneratorType(obstacle) && generatorView.HasThumbnail(obstacle)) {
            animator.Play("Generator_Action", -1, 0);
            animator.Update(0);
            generatorView.AnimateSpawn(obstacle);
            return;
          }
        }
      }
    }

    public bool IsGeneratorType(DropType dropType) {
      switch (dropType) {
      case DropType.CookieAnimal1:
      case DropType.Bomb:
      case DropType.FireworkHorizontal:
      case DropType.FireworkVertical:
      case DropType.Rainbow:
      case DropType.Plane:
        return true;
      default:
        return false;
      }
    }

    public bool IsGeneratorType(ObstacleType obstacleType) {
      switch (obstacleType) {
      case ObstacleType.Coconut1:
      case ObstacleType.Coconut2:
      case ObstacleType.Coconut3:
      case ObstacleType.IceCream1:
      case ObstacleType.IceCream2:
      case ObstacleType.IceCreamSpecial1:
      case ObstacleType.IceCreamSpecial2:
        return true;
      default:
        return false;
      }
    }
  }
}
