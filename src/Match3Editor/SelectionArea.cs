/*
 * A rectangle follows a mouse drag and collects the board squares its trigger collider touches.
 * While the drag lasts, each square that enters gets a preview of the current tool or rubber, and
 * each square that leaves has that preview cancelled. On release, AplyData commits or cancels the
 * preview on every collected square and empties the list. SelectionManager drives the shape and
 * sets MouseClick, which picks tool or rubber.
 */
using Match3;
using System.Collections.Generic;
using UnityEngine;

namespace Match3Editor
{
    public class SelectionArea : MonoBehaviour
    {
        [SerializeField] BoxCollider2D Collider;
        [SerializeField] SpriteRenderer SpriteRenderer;
        [SerializeField] ToolManager ToolManager; 
        [SerializeField] SelectionManager SelectionManager;

        /// <summary>
        /// Holds the squares currently under the rectangle; the trigger callbacks fill and empty
        /// it, and AplyData clears it.
        /// </summary>
        List<Square> _selectedSquares = new List<Square>();

        public void SetPositionAndSize(Vector2 startPoint, Vector2 endPoint)
        {
            // DivAbs supplies the scale signs. A drag from (0,0) to (2,-3) gives size (2,-3) and
            // scale (1,1,0), and when the bounds match that size the position becomes (1,-1.5),
            // the rectangle's centre. SetCollider then moves it for leftward or upward drags.
            SpriteRenderer.size = endPoint - startPoint;
            transform.localScale = new Vector3(DivAbs(SpriteRenderer.size.x),
                -DivAbs(SpriteRenderer.size.y), 0);
            transform.position = startPoint - new Vector2((-SpriteRenderer.bounds.size.x), SpriteRenderer.bounds.size.y) / 2;
            SetCollider(startPoint, endPoint);
        }

        void SetCollider(Vector2 startPoint, Vector2 endPoint)
        {
            var size = endPoint - startPoint;
            // The centring above assumes a rightward, downward drag. A negative x shifts the
            // object left by the width and a positive y shifts it up by the height, so a drag to
            // (-2,3) moves it by (-2,+3).
            float xSize = 0, ySize = 0;
            if (size.x < 0)
                xSize = -size.x;
            if(size.y > 0)
                ySize = -size.y;

            // A box collider needs non-negative sizes, so only absolute values are used.
            Collider.size = new Vector2(Mathf.Abs(size.x), Mathf.Abs(size.y));

            transform.position -= new Vector3(xSize, ySize, 0);
        }

        public void AplyData()
        {
            // Only selections of more than one square are committed: a left click applies
            // CurrentTool and a right click applies CurrentRubber. Any other case (one square,
            // none, or MouseClick -1) just cancels the previews. AllLayers picks whole-square
            // updates over single-layer ones.
            if (ToolManager.CurrentTool.AllLayers)
            {
                if (SelectionManager.MouseClick == 0 && _selectedSquares.Count > 1)
                {
                    _selectedSquares.ForEach(s => s.UpdateAllLayerData(ToolManager.CurrentTool));
                }
                else if (SelectionManager.MouseClick == 1 && _selectedSquares.Count > 1)
                {
                    _selectedSquares.ForEach(s => s.UpdateAllLayerData(ToolManager.CurrentRubber));
                }
                else
                {
                    _selectedSquares.ForEach(s => s.CancelPrepareLayerData(ToolManager.CurrentRubber));
                }
            }
            else
            {
                if (SelectionManager.MouseClick == 0 && _selectedSquares.Count > 1)
                {
                    _selectedSquares.ForEach(s => s.UpdateLayerData(ToolManager.CurrentTool));
                }
                else if (SelectionManager.MouseClick == 1 && _selectedSquares.Count > 1)
                {
                    _selectedSquares.ForEach(s => s.UpdateLayerData(ToolManager.CurrentRubber));
                }
                else
                {
                    _selectedSquares.ForEach(s => s.CancelPrepareLayerData(ToolManager.CurrentRubber));
                }
            }

            _selectedSquares.Clear();
        }

        void OnTriggerEnter2D(Collider2D collision)
        {
            var square = collision.GetComponent<Square>();

            // Square.OnTriggerExit2D çağırılmadan önce objenin kapatılmış olması
            // id çalışmasına sebep olur. Bu durumda elemanın silinmesini engeller.
            if (square != null 
                && square.IsInsideOfViewPort())
            {
                _selectedSquares.Add(square);

                if (SelectionManager.MouseClick == 0)
                {
                    square.PrepareLayerData(ToolManager.CurrentTool);
                }
                else if (SelectionManager.MouseClick == 1)
                {
                    square.PrepareLayerData(ToolManager.CurrentRubber);
                }
            }
        }

        void OnTriggerExit2D(Collider2D collision)
        {
            var square = collision.GetComponent<Square>();

            // Square.OnTriggerExit2D çağırılmadan önce objenin kapatılmış olması
            // id çalışmasına sebep olur. Bu durumda elemanın silinmesini engeller.
            if (square != null 
                && square.IsInsideOfViewPort())
            {
                _selectedSquares.Remove(square);
                if (SelectionManager.MouseClick == 0)
                {
                    square.CancelPrepareLayerData(ToolManager.CurrentTool);
                }
                else if (SelectionManager.MouseClick == 1)
                {
                    square.CancelPrepareLayerData(ToolManager.CurrentRubber);
                }
            }
        }

        /// <summary>
        /// Returns the sign of a: -3 gives -1, 2 gives 1, and 0 gives 0 without dividing.
        /// </summary>
        static float DivAbs(float a)
        {
            if (a == 0)
                return 0;
            return Mathf.Abs(a) / a;
        }
    }
}
