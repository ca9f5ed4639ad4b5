/*
 * Lets a UI button choose the tool manager's pointer type. It moves the tool border to the button
 * and switches the mouse cursor to this button's texture.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Match3Editor
{
    public class PointerButton : MonoBehaviour
    {
        [SerializeField] Texture2D CursorTexture;
        [SerializeField] Button Button;
        public PointerType PointerType;

        ToolManager _toolManager;
        void Start()
        {
            // The cursor is also set at Start, so whichever PointerButton starts last sets the
            // initial cursor. The zero hotspot is the texture's top-left corner.
            Cursor.SetCursor(CursorTexture, Vector2.zero, CursorMode.Auto);
            _toolManager = ServiceLocator.Instance.ToolManager;

            Button.onClick.AddListener(() =>
            {
                // Tool pointerini ayarlar.
                _toolManager.SetPointerType(PointerType);
                _toolManager.SetToolBorderPosition(transform.position);
                Cursor.SetCursor(CursorTexture, Vector2.zero, CursorMode.Auto);
            });
        }

        public Button GetButton()
        {
            return Button;
        }
    }
}
