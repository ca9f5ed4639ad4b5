/*
 * Creates and removes the visual squares of the current level. SetSquares walks every square model
 * and instantiates a view only for Base squares, recording it by position in squareObjects. It
 * also spawns a pooled idle animation on exit points and either wires up or removes the debug
 * components, depending on whether cheats are allowed. SetColliders and AnimateSquare act on the
 * recorded views. ClearSquareObjects destroys the views and returns the exit animations to the
 * pool.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Match3
{
    public class BoardSquaresView : MonoBehaviour
    {
        public GameObject squarePrefab;
        public GameObject offsetSquarePrefab;
        public GameObject exitPointAnimationPrefab;
        public Transform squareRoot;

        /// <summary>
        /// Holds a view only for Base squares, so a lookup for any other position misses.
        /// </summary>
        public Dictionary<SquarePosition, SquareView> squareObjects = new Dictionary<SquarePosition, SquareView>();
        private Dictionary<SquarePosition, GameObject> offsetObjects = new Dictionary<SquarePosition, GameObject>();
        private List<GameObject> exitPointAnimations = new List<GameObject>();

        public void SetSquares()
        {
            // Only the lookup tables are emptied here, not the objects they pointed to.
            // ClearSquareObjects is what destroys those objects.
            squareObjects.Clear();
            offsetObjects.Clear();

            foreach (SquareModel square in ServiceProvider.Instance.LevelManager.currentLevel.squares.Values)
            {
                Vector2 globalPos = BoardManager.Instance.SquarePositionToRealGlobalPosition(square.pos);
                if (square.type == SquareType.Base)
                {
                    GameObject squareObject = GameObject.Instantiate(squarePrefab, globalPos, Quaternion.identity);
                    squareObject.transform.SetParent(squareRoot);

                    SquareView squareView = squareObject.GetComponent<SquareView>();
                    squareView.SetSquare(square);
                    // Dictionary.Add throws if two square models share a position.
                    squareObjects.Add(square.pos, squareView);

                    if (square.isExitPoint)
                    {
                        AnimateExitPoint(globalPos);
                    }

                    SquareDebugView squareDebugView = squareView.squareDebugView;

                    // Without cheat access the debug overlay is destroyed outright. With cheat
                    // access it is bound to the square and shown or hidden according to the debug
                    // manager's square-debug flag.
                    if (!ServiceProvider.Instance.CheatManager.CanCheat())
                    {
                        Destroy(squareDebugView.gameObject);
                    }
                    else
                    {
                        squareDebugView.SetSquare(square);

                        if (DebugManager.Instance.enableSquareDebug)
                        {
                            squareDebugView.enabled = true;
                        }
                        else
                        {
                            squareDebugView.enabled = false;
                        }
                    }

                    // The debug action component is bound whether or not cheats are allowed.
                    SquareDebugActionComponent dc = squareObject.GetComponent<SquareDebugActionComponent>();
                    dc.SetSquare(square);
                }
            }
        }

        public void SetColliders(bool enable)
        {
            foreach (var squareView in squareObjects.Values)
            {
                squareView.boxCollider.enabled = enable;
            }
        }

        public void AnimateSquare(SquarePosition position)
        {
            // Throws KeyNotFoundException for a position that has no Base square view.
            squareObjects[position].AnimateShine();
        }

        private void AnimateExitPoint(Vector3 position)
        {
            // The animation comes from the TrashMan pool, so clearing hands it back with despawn
            // rather than Destroy.
            GameObject exitPointAnimation = TrashMan.spawn(exitPointAnimationPrefab, position, Quaternion.identity);
            exitPointAnimation.transform.SetParent(squareRoot);
            exitPointAnimation.GetComponent<Animator>().Play("Idle");
            exitPointAnimations.Add(exitPointAnimation);
        }

        public void ClearSquareObjects()
        {
            foreach (var squareView in squareObjects.Values)
            {
                // Each view gets its own Clear before its GameObject is destroyed.
                squareView.Clear();
                Destroy(squareView.gameObject);
            }

            squareObjects.Clear();

            foreach (var offsetObject in offsetObjects.Values)
            {
                Destroy(offsetObject.gameObject);
            }

            offsetObjects.Clear();

            foreach (GameObject exitPointAnimation in exitPointAnimations)
            {
                TrashMan.despawn(exitPointAnimation);
            }

            exitPointAnimations.Clear();
        }
    }
}
