/*
 * Creates a background grid one cell wider and taller than the board, placed cell by cell like the
 * squares, and then calls Board.InitBoard with it. The board is therefore always set up through
 * this method, after its backgrounds exist.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Match3Editor {
    public class BoardBackground : MonoBehaviour {
        [SerializeField] private SquareBackground SquareBackgroundPrefab;
        [SerializeField] private Board Board;
        [SerializeField] private GridLayoutGroup GridLayoutGroup;
        private SquareBackground[,] _squareBackgroundTable;

        public void InitBoard(int width, int height) {
            GridLayoutGroup.constraintCount = height + 1;
            // The extra column and row give (width + 1) by (height + 1) cells; a 6 by 6 board gets
            // 7 by 7 backgrounds.
            _squareBackgroundTable = new SquareBackground[width + 1, height + 1];

            for (var i = 0; i < width + 1; i++) {
                for (var j = 0; j < height + 1; j++) {
                    var square = Instantiate(SquareBackgroundPrefab, transform, false);
                    square.Init(i, j);
                    var rectTransform = square.GetComponent<RectTransform>();
                    rectTransform.anchoredPosition = new Vector3(i * rectTransform.sizeDelta.x, j * rectTransform.sizeDelta.y);
                    square.name = $"Background {i},{j}";

                    _squareBackgroundTable[i, j] = square;
                }
            }

            Board.InitBoard(_squareBackgroundTable, width, height);
        }
    }
}
