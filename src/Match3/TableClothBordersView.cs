/*
 * Owns the outline tiles of one table cloth and its base sprite. SetBorders stores the covered
 * positions and creates or refreshes a tile at each position and at each of its eight neighbours.
 * Tiles are keyed by position hash, so a cell reached from several positions gets one tile that is
 * re-evaluated each time. The tiles read the positions back through HasPosition. Set sizes the
 * base sprite, Animate shrinks it, FadeBorders fades the tiles and ClearBorders destroys them.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

namespace Match3
{
    public class TableClothBordersView : MonoBehaviour
    {
        public GameObject borderPrefab;
        public Transform borderRoot;
        public SpriteRenderer baseRenderer;
        [System.NonSerialized]
        public List<SquarePosition> positions;

        private Dictionary<int, TableClothBorderView> borders = new Dictionary<int, TableClothBorderView>();

        public void Set(int width, int height)
        {
            // Adds 0.1 to each dimension, so a 3 by 2 cloth gets a 3.1 by 2.1 base.
            baseRenderer.size = new Vector2(width+0.1f,height+0.1f);
        }

        public void Animate()
        {
            var initialY = baseRenderer.size.y;

            // Tweens the height to zero over 0.2 seconds per unit of height; for example, 2.1
            // shrinks in 0.42 seconds. The renderer is lowered by half the height lost so far, so
            // a centred sprite keeps its bottom edge in place.
            DOVirtual.Float(initialY, 0, initialY * 0.2f, (t) =>
            {
                baseRenderer.size = new Vector2(baseRenderer.size.x, t);
                baseRenderer.transform.localPosition = new Vector3(0, -(initialY - t) / 2, 0);
            });
        }

        public void SetBorders(List<SquarePosition> positions)
        {
            this.positions = positions;

            // A 2 by 2 cloth makes 36 calls but touches only 16 distinct cells: a 4 by 4 block
            // reaching one cell left and below and one cell right and above.
            foreach (var pos in positions)
            {
                UpdateBordersAt(pos);
                UpdateBordersAt(pos + SquarePosition.Down);
                UpdateBordersAt(pos + SquarePosition.Left);
                UpdateBordersAt(pos + SquarePosition.BottomLeft);
                UpdateBordersAt(pos + SquarePosition.Up);
                UpdateBordersAt(pos + SquarePosition.TopLeft);
                UpdateBordersAt(pos + SquarePosition.Right);
                UpdateBordersAt(pos + SquarePosition.BottomRight);
                UpdateBordersAt(pos + SquarePosition.TopRight);
            }
        }

        public bool HasPosition(SquarePosition pos)
        {
            // A linear scan of the list. The list stays null until SetBorders runs.
            return positions.Contains(pos);
        }

        public void UpdateBordersAt(SquarePosition position)
        {
            // An existing tile is only re-evaluated. A new cell gets a tile half a unit toward the
            // top right, wired back to this view before it picks its sprite.
            if (borders.ContainsKey(position.hash))
            {
                var border = borders[position.hash];
                border.SetBorder();
            }
            else
            {
                var globalPosition = BoardManager.Instance.SquarePositionToRealGlobalPosition(position);
                var position3 = new Vector3(globalPosition.x + 0.5f, globalPosition.y + 0.5f);
                var tableClothBorder = Instantiate(borderPrefab, position3, Quaternion.identity, borderRoot);
                var tableClothBorderView = tableClothBorder.GetComponent<TableClothBorderView>();
                tableClothBorderView.SetBordersView(this);
                tableClothBorderView.SetPos(position);
                tableClothBorderView.SetBorder();
                borders.Add(position.hash, tableClothBorderView);
            }
        }

        public void FadeBorders()
        {
            foreach (TableClothBorderView tableClothBorder in borders.Values)
            {
                // Each tile waits 0.1 seconds, then fades to transparent over 0.15 seconds. The
                // tiles stay in the scene until ClearBorders.
                DOTween.Sequence().AppendInterval(0.1f).Append(tableClothBorder.SpriteRef.DOFade(0f, 0.15f));
            }
        }

        public void ClearBorders()
        {
            foreach (TableClothBorderView border in borders.Values)
            {
                Destroy(border.gameObject);
            }

            borders.Clear();
        }
    }
}
