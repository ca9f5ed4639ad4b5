/*
 * Turns mouse drags into rectangle selections while the Rectangle pointer is active. A press shows
 * the SelectionArea at the cursor, holding resizes it from the stored start point, and release
 * commits the selection and hides the area again.
 */
using UnityEngine;

namespace Match3Editor
{
    public class SelectionManager : MonoBehaviour
    {
        [SerializeField] SelectionArea SelectionArea;
        [SerializeField] ToolManager ToolManager;
        [SerializeField] Camera Camera;

        Vector2 _startPoint;

        public int MouseClick { get; private set; }

        void Update()
        {
            // SolMouse Key -> 0
            // SağMouse Key -> 1
            // HemSağHemSol -> -1

            if (ToolManager.GetPointerType() == PointerType.Rectangle)
            {
                // These checks run in order, so left overrides right on the same press and holding
                // both buttons ends at -1. The press frame takes only this branch, because the
                // held branch is an else.
                if (Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1))
                {
                    if (Input.GetMouseButtonDown(1))
                        MouseClick = 1;
                    if (Input.GetMouseButtonDown(0))
                        MouseClick = 0;
                    if (Input.GetMouseButton(0) && Input.GetMouseButton(1))
                        MouseClick = -1;
                    SelectionArea.gameObject.SetActive(true);
                    _startPoint = Camera.ScreenToWorldPoint(Input.mousePosition);
                    SelectionArea.SetPositionAndSize(_startPoint, Camera.ScreenToWorldPoint(Input.mousePosition));
                }
                else if (Input.GetMouseButton(0) || Input.GetMouseButton(1))
                {
                    SelectionArea.SetPositionAndSize(_startPoint, Camera.ScreenToWorldPoint(Input.mousePosition));
                }
                else if (Input.GetMouseButtonUp(0) || Input.GetMouseButtonUp(1))
                {
                    SelectionArea.SetPositionAndSize(_startPoint, Camera.ScreenToWorldPoint(Input.mousePosition));
                    // The area commits before it is hidden, since AplyData works on the squares
                    // collected while the area was active.
                    SelectionArea.AplyData();
                    SelectionArea.gameObject.SetActive(false);
                }
            }
        }
    }
}
