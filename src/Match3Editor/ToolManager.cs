/*
 * Keeps the level editor's current tool, its rubber counterpart and the pointer mode, and moves
 * two highlight borders with DOTween. The pointer can be parked with TurnOff and brought back with
 * TurnOn, which the tutorial panel does while it is open; the two calls must alternate.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Match3Editor
{
    public class ToolManager : MonoBehaviour
    {
        public ToolData CurrentRubber { get; private set; }

        public Sprite DefaultAlphaSprite;
        [SerializeField] private Button DefaultButton;
        [SerializeField] private Button DefaultToolButton;
        [SerializeField] private Transform Border;
        [SerializeField] private Transform PointerBorder;
        [SerializeField] private ScrollRect ScrollRect;
        public ToolData CurrentTool;
        private PointerType _pointerType = PointerType.Pen;
        private PointerType _lastPointer = PointerType.Pen;


        private void Awake()
        {
            // -1 asks Unity for the platform's default frame rate. The static DefaultAlphaSprite
            // is set in Awake so it is in place before other objects' Start methods run.
            Application.targetFrameRate = -1;
            ToolData.DefaultAlphaSprite = DefaultAlphaSprite;
        }
        private void Start()
        {
            // Invoking onClick runs the buttons' listeners exactly as a user click would.
            DefaultButton.onClick.Invoke();
            DefaultToolButton.onClick.Invoke();
        }
        public void SetPointerType(PointerType pointerType)
        {
            _pointerType = pointerType;
            // Leaving SpawnPattern mode hides every pattern preview under SquarePatternArea.
            // Scrolling is allowed only in Drag mode.
            if (pointerType != PointerType.SpawnPattern)
            {
                for (int i = 0; i < ServiceLocator.Instance.SquarePatternArea.childCount; i++)
                {
                    ServiceLocator.Instance.SquarePatternArea.GetChild(i).gameObject.SetActive(false);
                }
            }
            ScrollRect.horizontal = pointerType == PointerType.Drag;
            ScrollRect.vertical = pointerType == PointerType.Drag;
        }
        public PointerType GetPointerType()
        {
            return _pointerType;
        }
        public void TurnOff()
        {
            // A second TurnOff before TurnOn would store None here, and TurnOn would then leave
            // the pointer None.
            _lastPointer = _pointerType;
            _pointerType = PointerType.None;
        }
        public void TurnOn()
        {
            _pointerType = _lastPointer;
        }
        public void SetCurrentTool(ToolButton currentTool)
        {
            CurrentTool = currentTool.GetToolData();
            // The rubber is derived again from the chosen tool each time the tool changes.
            CurrentRubber = CurrentTool.GetRubber();
            ServiceLocator.Instance.LimitArea.SetToolButton(currentTool);
        }
        public void SetBorderPosition(Vector2 position)
        {
            // Both borders tween to the new position over a quarter second rather than jumping.
            Border.DOMove(position, .25f);
        }
        public void SetToolBorderPosition(Vector2 position)
        {
            PointerBorder.DOMove(position, .25f);
        }
    }
}
