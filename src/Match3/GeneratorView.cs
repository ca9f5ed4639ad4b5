/*
 * Builds and animates a generator's thumbnails. SetPattern collects the distinct generator drop
 * and obstacle types in a spawn pattern, places up to three thumbnail instances in the layout that
 * fits their count, and records them by type. AnimateSpawn hides the thumbnail for a type and
 * plays a spawned falling copy at its position. When that copy completes, it is despawned and the
 * revealed thumbnail plays its birth clip. HasThumbnail tells callers which types were placed, so
 * the dictionary lookups in AnimateSpawn can be avoided for types without one.
 */
namespace Match3{
  using System.Collections.Generic;
  using UnityEngine;

  public class GeneratorView : MonoBehaviour {
    
    /// <summary>
    /// Parents for the thumbnails in each layout. The list in use needs at least as many entries as
    /// thumbnails placed: one, two or three.
    /// </summary>
    public List<Transform> oneItemLayoutPlaceholders;
    public List<Transform> twoItemLayoutPlaceholders;
    public List<Transform> threeItemLayoutPlaceholders;

    /// <summary>
    /// These prefabs serve both as thumbnail templates in SetPattern and as the objects spawned for
    /// animation in AnimateSpawn. teacup is the one used for the CookieAnimal1 drop type.
    /// </summary>
    public GameObject bomb;
    public GameObject fireworkV;
    public GameObject fireworkH;
    public GameObject plane;
    public GameObject rainbow;
    public GameObject coconut1;
    public GameObject coconut2;
    public GameObject coconut3;
    public GameObject teacup;
    public GameObject iceCream1;
    public GameObject iceCream2;
    public GameObject iceCreamSpecial1;
    public GameObject iceCreamSpecial2;

    public Match3SoundComponent actionAudio;

    SpawnPatternModel spawnPattern;
    /// <summary>
    /// Thumbnail instances keyed by type. SetPattern fills them, and AnimateSpawn and HasThumbnail
    /// read them.
    /// </summary>
    Dictionary<DropType, GameObject> dropThumbnails = new Dictionary<DropType, GameObject>();
    Dictionary<ObstacleType, GameObject> obstacleThumbnails = new Dictionary<ObstacleType, GameObject>();

    public void SetPattern(SpawnPatternModel spawnPattern) {
      this.spawnPattern = spawnPattern;

      // Only the lookups are cleared here; this method does not destroy thumbnail objects created
      // by an earlier call.
      dropThumbnails.Clear();
      obstacleThumbnails.Clear();

      // The sets keep each type once, so a pattern that lists Bomb in five items still yields a
      // single bomb thumbnail.
      HashSet<DropType> dropTypes = new HashSet<DropType>();
      HashSet<ObstacleType> obstacleTypes = new HashSet<ObstacleType>();
      // These switches accept the same types as GeneratorController.IsGeneratorType, so both lists
      // must change together.
      foreach (var item in spawnPattern.patternItems) {
        switch (item.dropType) {
        case DropType.CookieAnimal1:
        case DropType.Bomb:
        case DropType.FireworkHorizontal:
        case DropType.FireworkVertical:
        case DropType.Rainbow:
        case DropType.Plane:
          dropTypes.Add(item.dropType);
          break;
        }

        switch (item.obstacleType) {
        case ObstacleType.Coconut1:
        case ObstacleType.Coconut2:
        case ObstacleType.Coconut3:
        case ObstacleType.IceCream1:
        case ObstacleType.IceCream2:
        case ObstacleType.IceCreamSpecial1:
        case ObstacleType.IceCreamSpecial2:
          obstacleTypes.Add(item.obstacleType);
          break;
        }
      }

      List<Transform> layoutPlacements = oneItemLayoutPlaceholders;
      // Example: one drop type and two obstacle types give a count of 3 and the three-item layout.
      // A count of zero or above three also falls through to the three-item layout.
      var count = dropTypes.Count + obstacleTypes.Count;
      if (count == 1) {
        layoutPlacements = oneItemLayoutPlaceholders;
      } else if (count == 2) {
        layoutPlacements = twoItemLayoutPlaceholders;
      } else {
        layoutPlacements = threeItemLayoutPlaceholders;
      }

      GameObject thumbnail = null;
      int index = 0;
      // index is shared by both loops, so drops fill slots first and obstacles take the rest. Once
      // three are placed, later types get no thumbnail, and HasThumbnail returns false for them.
      foreach (var item in dropTypes) {
        if (index < 3) {
          switch (item) {
          case DropType.Bomb:
            thumbnail = Instantiate(bomb, Vector3.zero, Quaternion.identity, layoutPlacements[index]);
            thumbnail.transform.localPosition = Vector3.zero;
            index++;
            break;
          case DropType.FireworkHorizontal:
            thumbnail = Instantiate(fireworkH, Vector3.zero, Quaternion.identity, layoutPlacements[index]);
            thumbnail.transform.localPosition = Vector3.zero;
            index++;
            break;
          case DropType.FireworkVertical:
            thumbnail = Instantiate(fireworkV, Vector3.zero, Quaternion.identity, layoutPlacements[index]);
            thumbnail.transform.localPosition = Vector3.zero;
            index++;
            break;
          case DropType.Plane:
            thumbnail = Instantiate(plane, Vector3.zero, Quaternion.identity, layoutPlacements[index]);
            thumbnail.transform.localPosition = Vector3.zero;
            index++;
            break;
          case DropType.Rainbow:
            thumbnail = Instantiate(rainbow, Vector3.zero, Quaternion.identity, layoutPlacements[index]);
            thumbnail.transform.localPosition = Vector3.zero;
            index++;
            break;
          case DropType.CookieAnimal1:
            thumbnail = Instantiate(teacup, Vector3.zero, Quaternion.identity, layoutPlacements[index]);
            thumbnail.transform.localPosition = Vector3.zero;
            index++;
            break;
          }

          // index has already been incremented, so the offset is 5, 10 and 15 for the first,
          // second and third slot.
          SortingLayerUtils.IncreaseAllSortingOrders(thumbnail.transform, index * 5);

          // Add would throw on a repeated key, but the set yields each type only once.
          dropThumbnails.Add(item, thumbnail);
        }
      }

      // Obstacles continue from the slot the drop loop reached. For example, with two drop types
      // the first obstacle goes into slot 2.
      foreach (var item in obstacleTypes) {
        if (index < 3) {
          switch (item) {
          case ObstacleType.IceCream1:
            thumbnail = Instantiate(iceCream1, Vector3.zero, Quaternion.identity, layoutPlacements[index]);
            thumbnail.transform.localPosition = Vector3.zero;
            index++;
            break;
          case ObstacleType.IceCream2:
            thumbnail = Instantiate(iceCream2, Vector3.zero, Quaternion.identity, layoutPlacements[index]);
            thumbnail.transform.localPosition = Vector3.zero;
            index++;
            break;
          case ObstacleType.IceCreamSpecial1:
            thumbnail = Instantiate(iceCreamSpecial1, Vector3.zero, Quaternion.identity, layoutPlacements[index]);
            thumbnail.transform.localPosition = Vector3.zero;
            index++;
            break;
          case ObstacleType.IceCreamSpecial2:
            thumbnail = Instantiate(iceCreamSpecial2, Vector3.zero, Quaternion.identity, layoutPlacements[index]);
            thumbnail.transform.localPosition = Vector3.zero;
            index++;
            break;
          case ObstacleType.Coconut1:
            thumbnail = Instantiate(coconut1, Vector3.zero, Quaternion.identity, layoutPlacements[index]);
            thumbnail.transform.localPosition = Vector3.zero;
            index++;
            break;
          case ObstacleType.Coconut2:
            thumbnail = Instantiate(coconut2, Vector3.zero, Quaternion.identity, layoutPlacements[index]);
            thumbnail.transform.localPosition = Vector3.zero;
            index++;
            break;
          case ObstacleType.Coconut3:
            thumbnail = Instantiate(coconut3, Vector3.zero, Quaternion.identity, layoutPlacements[index]);
            thumbnail.transform.localPosition = Vector3.zero;
            index++;
            break;
          }

          SortingLayerUtils.IncreaseAllSortingOrders(thumbnail.transform, index * 5);

          obstacleThumbnails.Add(item, thumbnail);
        }
      }
    }

    /// <summary>
    /// The indexer throws if SetPattern placed no thumbnail for this type; GeneratorController
    /// checks HasThumbnail before calling.
    /// </summary>
    public void AnimateSpawn(DropType dropType) {
      GameObject thumbnailObj = dropThumbnails[dropType];
      // The static thumbnail stays hidden while a separate animated copy plays in its place, and
      // is shown again when that copy completes.
      thumbnailObj.SetActive(false);

      GameObject animationObj = null;
      switch (dropType) {
      case DropType.Bomb:
        // The copy is spawned with TrashMan at the thumbnail's world position and returned with
        // TrashMan.despawn in the completion callback.
        animationObj = TrashMan.spawn(bomb, thumbnailObj.transform.position, Quaternion.identity);
        break;
      case DropType.FireworkHorizontal:
        animationObj = TrashMan.spawn(fireworkH, thumbnailObj.transform.position, Quaternion.identity);
        break;
      case DropType.FireworkVertical:
        animationObj = TrashMan.spawn(fireworkV, thumbnailObj.transform.position, Quaternion.identity);
        break;
      case DropType.Plane:
        animationObj = TrashMan.spawn(plane, thumbnailObj.transform.position, Quaternion.identity);
        break;
      case DropType.Rainbow:
        animationObj = TrashMan.spawn(rainbow, thumbnailObj.transform.position, Quaternion.identity);
        break;
      case DropType.CookieAnimal1:
        animationObj = TrashMan.spawn(teacup, thumbnailObj.transform.position, Quaternion.identity);
        break;
      }

      // Restarting the fall clip at time 0 and updating at once shows its first frame immediately.
      animationObj.GetComponent<Animator>().Play("GeneratorDropFall_A1", -1, 0);
      animationObj.GetComponent<Animator>().Update(0);

      // The +100 raises the copy's sorting orders while it plays. The callback subtracts the same
      // 100 before despawning, so the object leaves with the orders it arrived with.
      SortingLayerUtils.IncreaseAllSortingOrders(animationObj.transform, 100);

      // Runs when the copy's component reports the fall clip complete, using the animationObj and
      // thumbnailObj captured from this call.
      animationObj.GetComponent<GeneratorThumbnailComponent>().RegisterAnimationCompleteEvent(() => {
        SortingLayerUtils.IncreaseAllSortingOrders(animationObj.transform, -100);

        TrashMan.despawn(animationObj);
        thumbnailObj.SetActive(true);

        thumbnailObj.GetComponent<Animator>().Play("GeneratorDropBorn_A1", -1, 0);
        thumbnailObj.GetComponent<Animator>().Update(0);

        // The empty action replaces any earlier start-fall callback, so OnStartFall on the
        // thumbnail then does nothing.
        thumbnailObj.GetComponent<GeneratorThumbnailComponent>().RegisterStartFallEvent(() => {
        });
      });

      // The sound plays when the spawn starts, not when the fall completes.
      actionAudio.PlayAudio();
    }

    /// <summary>
    /// Follows the same steps as the drop overload, using obstacleThumbnails; it throws if
    /// SetPattern placed no thumbnail for this obstacle type.
    /// </summary>
    public void AnimateSpawn(ObstacleType obstacleType) {
      GameObject thumbnailObj = obstacleThumbnails[obstacleType];
      thumbnailObj.SetActive(false);

      GameObject animationObj = null;
      switch (obstacleType) {
      case ObstacleType.IceCream1:
        animationObj = TrashMan.spawn(iceCream1, thumbnailObj.transform.position, Quaternion.identity);
        break;
      case ObstacleType.IceCream2:
        animationObj = TrashMan.spawn(iceCream2, thumbnailObj.transform.position, Quaternion.identity);
        break;
      case ObstacleType.IceCreamSpecial1:
        animationObj = TrashMan.spawn(iceCreamSpecial1, thumbnailObj.transform.position, Quaternion.identity);
        break;
      case ObstacleType.IceCreamSpecial2:
        animationObj = TrashMan.spawn(iceCreamSpecial2, thumbnailObj.transform.position, Quaternion.identity);
        break;
      case ObstacleType.Coconut1:
        animationObj = TrashMan.spawn(coconut1, thumbnailObj.transform.position, Quaternion.identity);
        break;
      case ObstacleType.Coconut2:
        animationObj = TrashMan.spawn(coconut2, thumbnailObj.transform.position, Quaternion.identity);
        break;
      case ObstacleType.Coconut3:
        animationObj = TrashMan.spawn(coconut3, thumbnailObj.transform.position, Quaternion.identity);
        break;
      }
      
      animationObj.GetComponent<Animator>().Play("GeneratorDropFall_A1", -1, 0);
      animationObj.GetComponent<Animator>().Update(0);

      SortingLayerUtils.IncreaseAllSortingOrders(animationObj.transform, 100);

      animationObj.GetComponent<GeneratorThumbnailComponent>().RegisterAnimationCompleteEvent(() => {
        SortingLayerUtils.IncreaseAllSortingOrders(animationObj.transform, -100);

        TrashMan.despawn(animationObj);
        thumbnailObj.SetActive(true);

        thumbnailObj.GetComponent<Animator>().Play("GeneratorDropBorn_A1", -1, 0);
        thumbnailObj.GetComponent<Animator>().Update(0);

        thumbnailObj.GetComponent<GeneratorThumbnailComponent>().RegisterStartFallEvent(() => {
        });
      });

      actionAudio.PlayAudio();
    }

    /// <summary>
    /// True only for types that SetPattern both accepted and fitted into the three slots.
    /// </summary>
    public bool HasThumbnail(DropType dropType) {
      return dropThumbnails.ContainsKey(dropType);
    }

    public bool HasThumbnail(ObstacleType obstacleType) {
      return obstacleThumbnails.ContainsKey(obstacleType);
    }
  }
}
