/*
 * Keeps one border view per square position, stored under the position's hash. The first update at
 * a position spawns a view from the prefab under borderRoot. Later updates only recompute that
 * view's sprite. ClearBorders destroys every view and empties the map.
 */
using System.Collections.Generic;
using UnityEngine;
namespace Match3
{
    public class CarpetBordersView : MonoBehaviour
    {
        public GameObject borderPrefab;
        public Transform borderRoot;
        private Dictionary<int, CarpetBorderView> borders = new Dictionary<int, CarpetBorderView>();
        public void UpdateBordersAt(SquarePosition position)
        {
            if (borders.ContainsKey(position.hash))
            {
                CarpetBorderView border = borders[position.hash];
                border.SetBorder();
            } else
            {
                var realPos = BoardManager.Instance.SquarePositionToRealGlobalPosition(position);
                // Offsets the border half a unit up and right of the square's real position,
                // toward the neighbours that SetBorder inspects.
                Vector3 floorPos = new Vector3(realPos.x + 0.5f, realPos.y + 0.5f);
                GameObject borderGO = Instantiate(borderPrefab, floorPos, Quaternion.identity, borderRoot);
                CarpetBorderView view = borderGO.GetComponent<CarpetBorderView>();
                // The position must be set before SetBorder runs, since SetBorder reads it.
                view.SetPos(position);
                view.SetBorder();
                borders.Add(position.hash, view);
            }
        }

        public void ClearBorders()
        {
            foreach(var b in borders.Values)
            {
                Destroy(b.gameObject);
            }

            borders.Clear();
        }
    }
}
