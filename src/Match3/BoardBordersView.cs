/*
 * Builds the tile grid that outlines the board and removes it on clear. It places one border
 * prefab for each cell of the current level, plus one extra row and one extra column. Each tile
 * then chooses its own sprite and is kept in a list so ClearBorders can destroy it.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Match3
{
    public class BoardBordersView : MonoBehaviour
    {
        public GameObject borderPrefab;
        public Transform borderRoot;

        private int offset = 1;

        private List<GameObject> borders = new List<GameObject>();

        public void SetBorders()
        {
            borders.Clear();

            // Starting at -offset adds a column to the left of the board and a row below it, where
            // tiles still touch board squares. An 8 by 8 level gets 9 by 9 = 81 tiles.
            for (int x = -offset; x < ServiceProvider.Instance.LevelManager.currentLevel.width; x++)
            {
                for (int y = -offset; y < ServiceProvider.Instance.LevelManager.currentLevel.height; y++)
                {
                    var globalPosition = BoardManager.Instance.SquarePositionToRealGlobalPosition(x, y);
                    // The half-unit shift moves each tile toward the top right, between the square
                    // at (x, y) and the three neighbours that BorderSquareView inspects.
                    var position3 = new Vector3(globalPosition.x + 0.5f, globalPosition.y + 0.5f);
                    var borderSquare = Instantiate(borderPrefab, position3, Quaternion.identity, borderRoot);
                    var borderSquareView = borderSquare.GetComponent<BorderSquareView>();
                    borderSquareView.SetPos(SquarePosition.New(x, y));
                    borderSquareView.SetBorder();
                    borders.Add(borderSquare);
                }
            }
        }

        public void ClearBorders()
        {
            foreach (GameObject border in borders)
            {
                Destroy(border);
            }

            borders.Clear();
        }
    }
}
