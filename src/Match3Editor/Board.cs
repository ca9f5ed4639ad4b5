/*
 * Keeps the editable level grid as a width by height table of Square objects and moves its content
 * in and out as level data. BoardBackground builds the background cells and then calls InitBoard,
 * which creates the squares and marks the grid dirty. Any later code can set GridDirty, and
 * LateUpdate then rebuilds borders, edge offsets and mini texts once for that frame. The export
 * methods read a window that starts at the static offsets and shift coordinates by them, while the
 * Set methods write imported data at the coordinates they are given. The layer methods show, hide
 * or fade the Item children by their Layer.
 */
using System.Collections.Generic;
using System.Linq;
using Match3;
using UnityEngine;
using UnityEngine.UI;

namespace Match3Editor {
    public class Board : MonoBehaviour {
        [SerializeField] private Square SquarePrefab;
        [SerializeField] private GridLayoutGroup GridLayoutGroup;
        [SerializeField] private RectTransform Viewport;
        private int _width = 0;
        private int _height = 0;
        /// <summary>
        /// Counts of empty leading columns (X) and rows (Y) that hold no base square, set by
        /// CalculateOffsets; they are static, so every Board instance shares them.
        /// </summary>
        public static int offSetX = 0;
        public static int offSetY = 0;
        /// <summary>
        /// Indexed [x, y], with x in 0..width-1 and y in 0..height-1.
        /// </summary>
        private Square[,] _squareTable;
        /// <summary>
        /// Comes from BoardBackground and is one cell wider and taller than the square table;
        /// SetBorderAll walks all of it.
        /// </summary>
        private SquareBackground[,] _squareBackgroundTable;

        public bool GridDirty { get; set; }

        public void InitBoard(SquareBackground[,] squareBackgroundTable, int width, int height) {
            _width = width;
            _height = height;

            // The constraint count follows the height because the loops below create squares
            // column by column, with x outer and y inner.
            GridLayoutGroup.constraintCount = height;
            _squareTable = new Square[width, height];
            _squareBackgroundTable = squareBackgroundTable;

            for (var i = 0; i < width; i++) {
                for (var j = 0; j < height; j++) {
                    var square = Instantiate(SquarePrefab, transform, false);
                    _squareTable[i, j] = square;
                    var rectTransform = square.GetComponent<RectTransform>();
                    // Offsets each square by its column and row times the prefab size; with a 100
                    // by 100 square, cell (2,3) sits at (200,300).
                    rectTransform.anchoredPosition = new Vector3(i * rectTransform.sizeDelta.x, j * rectTransform.sizeDelta.y);
                    square.Init(i, j, Viewport);
                    square.name = $"Square {i},{j}";
                }
            }

            // Borders, offsets and mini texts are left to the next LateUpdate, after every square
            // exists.
            GridDirty = true;
        }

        private void LateUpdate() {
            // Runs at most once per frame no matter how often the flag was set, and clears it only
            // after all three steps.
            if (GridDirty) {
                SetBorderAll();
                CalculateOffsets();
                SetAllMiniTexts();
                GridDirty = false;
            }
        }

        /// <summary>
        /// Walks rows in the outer loop and columns in the inner one, so the lists are row-major
        /// from the offset origin. Gnome and block coordinates are shifted by the offsets, and only
        /// entries whose type isn't None are kept; square data is added as the square returns it.
        /// With offsets (1,2), a gnome whose data holds (3,4) is exported as (2,2). width + offset
        /// and height + offset must not pass the table size, which holds for the values from
        /// GetDataWidth and GetDataHeight.
        /// </summary>
        public void GetSquaresAndGnomes(int width, int height, out List<SquareData> squares, out List<GnomeData> gnomes, out List<BlockData> blocks) {
            squares = new List<SquareData>();
            gnomes = new List<GnomeData>();
            blocks = new List<BlockData>();

            for (var j = offSetY; j < height + offSetY; j++) {
                for (var i = offSetX; i < width + offSetX; i++) {
                    squares.Add(_squareTable[i, j].GetSquareData());

                    var gnome = _squareTable[i, j].GetGnomeData();
                    gnome.x -= offSetX;
                    gnome.y -= offSetY;
                    if (gnome.gnomeType != GnomeType.None) {
                        gnomes.Add(gnome);
                    }

                    var block = _squareTable[i, j].GetBlockData();
                    block.x -= offSetX;
                    block.y -= offSetY;
                    if (block.blockType != BlockType.None) {
                        blocks.Add(block);
                    }
                }
            }
        }

        /// <summary>
        /// Shifts both the primary and the secondary corner by the offsets and keeps only cloths
        /// that have a target type.
        /// </summary>
        public void GetTableCloths(int width, int height, out List<TableClothData> tableCloths) {
            tableCloths = new List<TableClothData>();

            for (var j = offSetY; j < height + offSetY; j++) {
                for (var i = offSetX; i < width + offSetX; i++) {
                    var tableCloth = _squareTable[i, j].GetTableClothData();
                    tableCloth.primaryX -= offSetX;
                    tableCloth.secondaryX -= offSetX;
                    tableCloth.primaryY -= offSetY;
                    tableCloth.secondaryY -= offSetY;
                    if (tableCloth.targetType != TargetType.None) {
                        tableCloths.Add(tableCloth);
                    }
                }
            }
        }

        public void GetPortals(int width, int height, out List<PortalData> portals) {
            // Pairs in and out squares through their shared portal index; a side that is never
            // found stays at -1, and a second square of the same side and index overwrites the
            // first position.
            var dict = new Dictionary<int, PortalData>();
            for (var j = offSetY; j < height + offSetY; j++) {
                for (var i = offSetX; i < width + offSetX; i++) {
                    if (_squareTable[i, j].IsInPortal()) {
                        var index = _squareTable[i, j].GetInPortalIndex();
                        if (dict.ContainsKey(index)) {
                            dict[index].SetInPosition(i - offSetX, j - offSetY);
                        }
                        else {
                            dict.Add(index, new PortalData(i - offSetX, j - offSetY, -1, -1));
                        }
                    }
                    if (_squareTable[i, j].IsOutPortal()) {
                        var index = _squareTable[i, j].GetOutPortalIndex();
                        if (dict.ContainsKey(index)) {
                            dict[index].SetOutPosition(i - offSetX, j - offSetY);
                        }
                        else {
                            dict.Add(index, new PortalData(-1, -1, i - offSetX, j - offSetY));
                        }
                    }
                }
            }

            portals = dict.Values.ToList();
        }

        /// <summary>
        /// Works in three passes: clear every received flag, apply the listed data, then reset each
        /// square missing from the list to a default SquareData, so it doesn't keep its old state.
        /// When coordinates repeat, the last entry wins.
        /// </summary>
        public void SetSquares(List<SquareData> squares) {
            foreach (var square in _squareTable) {
                square.DataRecived = false;
            }

            foreach (var data in squares) {
                _squareTable[data.x, data.y].SetSquareData(data);
            }

            foreach (var square in _squareTable) {
                if (!square.DataRecived) {
                    square.SetSquareData(new SquareData()); //set none
                }
            }
        }

        /// <summary>
        /// Only the listed squares change; the others keep their gnome data. Coordinates index the
        /// table directly, with no offset.
        /// </summary>
        public void SetGnomes(List<GnomeData> gnomes) {
            foreach (var gnome in gnomes) {
                _squareTable[gnome.x, gnome.y].SetGnomeData(gnome);
            }
        }

        public void SetBlocks(List<BlockData> blocks) {
            foreach (var block in blocks) {
                _squareTable[block.x, block.y].SetBlockData(block);
            }
        }

        /// <summary>
        /// Each cloth is stored only on its primary square; the secondary corner stays inside the
        /// data.
        /// </summary>
        public void SetTableCloths(List<TableClothData> tableCloths) {
            foreach (var tableCloth in tableCloths) {
                _squareTable[tableCloth.primaryX, tableCloth.primaryY].SetTableClothData(tableCloth);
            }
        }

        /// <summary>
        /// Portals are renumbered by list order, so the exported dictionary keys are not kept. A
        /// portal with a side left at -1 has only its placed side set.
        /// </summary>
        public void SetPortals(List<PortalData> portals) {
            // The index goes up for every portal, even one with neither side placed, so each
            // portal's number is its position in the list.
            var index = 0;
            foreach (var portal in portals) {
                if (portal.inX >= 0 && portal.inY >= 0) {
                    _squareTable[portal.inX, portal.inY].SetPortalData(index, true);
                }
                if (portal.outX >= 0 && portal.outY >= 0) {
                    _squareTable[portal.outX, portal.outY].SetPortalData(index, false);
                }
                index++;
            }
        }

        /// <summary>
        /// Coordinates outside the table return None instead of throwing, so callers may probe past
        /// the edges.
        /// </summary>
        public SquareType GetSquareType(int x, int y) {
            return x < _squareTable.GetLength(0) && y < _squareTable.GetLength(1) && x >= 0 && y >= 0 &&
                   _squareTable[x, y].IsBaseSquare()
                ? SquareType.Base
                : SquareType.None;
        }

        /// <summary>
        /// Returns true for any in-range cell, whatever its type.
        /// </summary>
        public bool TryGetSquare(int x, int y, out Square square) {
            square = null;
            if (x < _squareTable.GetLength(0) && y < _squareTable.GetLength(1) && x >= 0 && y >= 0) {
                square = _squareTable[x, y];
                return true;
            }

            return false;
        }

        public int GetBaseSquareCount() {
            var count = 0;
            foreach (var square in _squareTable) {
                if (square.IsBaseSquare()) {
                    count++;
                }
            }

            return count;
        }

        public int GetGnomeCount() {
            var count = 0;
            foreach (var square in _squareTable) {
                if (square.GetGnomeData().gnomeType != GnomeType.None) {
                    count++;
                }
            }

            return count;
        }

        /// <summary>
        /// Counts the non-None drop types inside smoothie blocks, not the blocks; blocks holding
        /// [Color1, None] and [Color2, Color3] give 3.
        /// </summary>
        public int GetSmoothieCount() {
            var count = 0;
            foreach (var square in _squareTable) {
                var blockData = square.GetBlockData();
                if (blockData.blockType == BlockType.SmoothieBlock) {
                    count += blockData.dropTypes.Count(dropType => dropType != DropType.None);
                }
            }

            return count;
        }

        /// <summary>
        /// Adds up each cupcake block's item amount.
        /// </summary>
        public int GetCupcakeCount() {
            var count = 0;
            foreach (var square in _squareTable) {
                var blockData = square.GetBlockData();
                if (blockData.blockType == BlockType.CupcakeBlock) {
                    count += blockData.itemAmount;
                }
            }

            return count;
        }

        public int GetPieCount() {
            var count = 0;
            foreach (var square in _squareTable) {
                var blockData = square.GetBlockData();
                if (blockData.blockType == BlockType.PieBlock) {
                    count++;
                }
            }

            return count;
        }

        /// <summary>
        /// Adds up the amounts of the cloths that have a target type.
        /// </summary>
        public int GetTableClothCount() {
            var count = 0;
            foreach (var square in _squareTable) {
                var tableClothData = square.GetTableClothData();
                if (tableClothData.targetType != TargetType.None) {
                    count += tableClothData.amount;
                }
            }

            return count;
        }

        /// <summary>
        /// ContextMenu lets the method be run from the component's Inspector menu.
        /// </summary>
        [ContextMenu("SetBorderAll")]
        public void SetBorderAll() {
            foreach (var square in _squareBackgroundTable) {
                square.SetBorder();
            }

            Debug.Log("SetBorderAll called");
        }

        /// <summary>
        /// Counts columns from x = 0 up to the first one that holds a base square, then rows from y
        /// = 0 the same way. On a board whose base squares fill columns 2..4 and rows 1..3 this
        /// gives offSetX 2 and offSetY 1. An empty board gives width and height.
        /// </summary>
        private void CalculateOffsets() {
            offSetX = 0;
            offSetY = 0;

            for (var i = 0; i < _width; i++) {
                var j = 0;
                for (; j < _height; j++) {
                    if (_squareTable[i, j].IsBaseSquare()) {
                        break;
                    }
                }

                // j reaching _height means the inner scan found no base square in this column.
                if (j == _height) {
                    offSetX++;
                }
                else {
                    break;
                }
            }

            for (var i = 0; i < _height; i++) {
                var j = 0;
                for (; j < _width; j++) {
                    if (_squareTable[j, i].IsBaseSquare()) {
                        break;
                    }
                }

                if (j == _width) {
                    offSetY++;
                }
                else {
                    break;
                }
            }
        }

        /// <summary>
        /// Finds the right-most column with a base square and counts from offSetX, so it needs
        /// current offsets: base squares in columns 2..4 with offSetX 2 give 4 + 1 - 2 = 3. With no
        /// base square it logs an error and returns 6.
        /// </summary>
        public int GetDataWidth() {
            for (var x = _width - 1; x >= 0; x--) {
                for (var y = 0; y < _height; y++) {
                    if (_squareTable[x, y].IsBaseSquare()) {
                        return x + 1 - offSetX;
                    }
                }
            }

            Debug.LogError("Error data width.");
            return 6;
        }

        /// <summary>
        /// Same as GetDataWidth for rows: the top-most row with a base square, minus offSetY, or 6
        /// if there is none.
        /// </summary>
        public int GetDataHeight() {
            for (var y = _height - 1; y >= 0; y--) {
                for (var x = 0; x < _width; x++) {
                    if (_squareTable[x, y].IsBaseSquare()) {
                        return y + 1 - offSetY;
                    }
                }
            }

            Debug.LogError("Error data height.");
            return 6;
        }

        private void SetAllMiniTexts() {
            foreach (var square in _squareTable) {
                square.SetMiniTextes();
            }
        }

        public void LayerSetActive(Layer layer, bool isActive) {
            // Passing true includes inactive children, so hidden items can be found and shown
            // again.
            foreach (var item in transform.GetComponentsInChildren<Item>(true)) {
                if (item.GetLayer() == layer) {
                    item.gameObject.SetActive(isActive);
                }
            }
        }

        public void SetLayerImageAlpha(Layer layer, float value) {
            foreach (var item in transform.GetComponentsInChildren<Item>(true)) {
                if (item.GetLayer() == layer) {
                    item.SetImageAlpha(value);
                }
            }
        }

        /// <summary>
        /// Returns the alpha of the first item on the layer, or 1 when the layer has no items.
        /// </summary>
        public float GetLayerImageAlpha(Layer layer) {
            foreach (var item in transform.GetComponentsInChildren<Item>(true)) {
                if (item.GetLayer() == layer) {
                    return item.GetImageAlpha();
                }
            }

            return 1f;
        }

        public void ShowOnlyOneLayer(Layer layer) {
            foreach (var item in transform.GetComponentsInChildren<Item>(true)) {
                item.gameObject.SetActive(item.GetLayer() == layer);
            }
        }

        public void ShowAllLayers() {
            foreach (var item in transform.GetComponentsInChildren<Item>(true)) {
                item.gameObject.SetActive(true);
            }
        }

        public void ShowOnlyBelowLayers(Layer layer) {
            foreach (var item in transform.GetComponentsInChildren<Item>(true)) {
                // Relies on the Layer enum order: items whose layer value is at most the given one
                // are shown, the given layer included.
                item.gameObject.SetActive(item.GetLayer() <= layer);
            }
        }
    }
}
