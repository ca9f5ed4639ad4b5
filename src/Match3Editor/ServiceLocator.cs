/*
 * Gives scene-wide access to the editor's scene objects and managers through the static Instance,
 * which holds the references set on this component.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Match3Editor
{
    public class ServiceLocator : MonoBehaviour
    {
        public static ServiceLocator Instance;

        [Header("SceneObjects")]
        public Board Board;
        public BoardBackground BoardBackground;
        public ToolButtons ToolButtons;
        public Image ToolNameImage;
        public Text ToolNameText;
        public PromtOverlay PromtOverlay;
        public LimitArea LimitArea;
        public Transform SquarePatternArea;
        public TutorialDataEnteryPanel TutorialPanel;
        public NewLevelPanel NewLevelPanel;
        public MultiBoardPanel MultiBoardPanel;

        public Camera Camera;

        [Header("Managers")]
        public ToolManager ToolManager;
        public ShortcutManager ShortcutManager;
        public ObstacleCountService ObstacleCountService;
        public DropCountService DropCountService;
        public EditorLevelManager EditorLevelManager;

        void Awake()
        {
            // Instance is set in Awake, so scene objects that read it in Start find it set. If
            // several ServiceLocators exist, the last one to wake wins.
            Instance = this;
        }
    }
}
