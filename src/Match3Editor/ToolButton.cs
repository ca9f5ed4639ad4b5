/*
 * Represents one paint tool in the editor palette: its ToolData describes what the tool places,
 * and the button selects the tool, shows a tooltip and holds per-type drop and obstacle limits.
 * Start resolves the services, the parent ToolButtonGroup and the tool's name and sprite, and tags
 * both limit items with the tool's types. Clicking makes this the current tool, moves the
 * selection border here and tells the shortcut manager the group and position. Other editor
 * widgets change the tool by writing into the ToolData instance GetToolData returns.
 */
using Match3;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Match3Editor
{
    public class ToolButton : MonoBehaviour,IPointerEnterHandler,IPointerExitHandler
    {
        [SerializeField] private bool UseAlphaSprite;
        [SerializeField] private int ToolId;
        public Button Button;
        [SerializeField] private Image Image;
        [SerializeField] private ToolData ToolData;

        public DropLimitItemData DropLimit;
        public ObstacleLimitItemData ObstacleLimit;
        
        private ToolManager ToolManager;
        private ShortcutManager ShortcutManager;
        
        private ToolButtonGroup Group;
        // Start is called before the first frame update
        void Start()
        {
            ToolManager = ServiceLocator.Instance.ToolManager;
            ShortcutManager = ServiceLocator.Instance.ShortcutManager;
            // Expects the direct parent to carry a ToolButtonGroup; otherwise GetComponent gives
            // null and Group stays null.
            Group=transform.parent.GetComponent<ToolButtonGroup>();
            Button.onClick.AddListener(Clicked);

            // Name and Sprite are not serialized, so they are filled here from the GameObject name
            // and from either the default alpha sprite or the button image.
            ToolData.Name = name;

            if (UseAlphaSprite)
            {
                ToolData.Sprite = ToolManager.DefaultAlphaSprite;
            }
            else
            {
                ToolData.Sprite = Image.sprite;
            }

            // Tagging the limits with this tool's types lets ToolButtons.SetLimitData find the
            // button that owns a saved limit.
            ObstacleLimit.obstacleType = ToolData.ObstacleType;
            DropLimit.dropType = ToolData.DropType;
        }

        private void Clicked()
        {
            ToolManager.SetCurrentTool(this);
            ToolManager.SetBorderPosition(transform.position);
            // The sibling index is the button's position under its parent, passed as its index
            // within the group.
            ShortcutManager.SetGroupAndIndex(Group, transform.GetSiblingIndex());
        }

        public ToolData GetToolData()
        {
            return ToolData;
        }

        public Sprite GetSprite()
        {
            return Image.sprite;
        }

        public Vector2 GetSize()
        {
            return ToolData.Size;
        }

        public Vector2 GetAnchor()
        {
            return ToolData.Anchor;            
        }

        public void SetSize(float x, float y)
        {
            ToolData.Size =new Vector2(x, y);
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            ServiceLocator.Instance.ToolNameImage.gameObject.SetActive(true);
            ServiceLocator.Instance.ToolNameImage.transform.position = transform.position;
            // The tooltip starts with the GameObject name and gains one line per fact; for example
            // an obstacle tool with a non-default limit shows the name, its count, then
            // LevelLimit, BoardLimit and ImmediateProbability.
            string toolInfo = name;

            if (ToolData.BlockType == BlockType.None)
            {
                if (ToolData.ObstacleType != ObstacleType.None)
                {
                    toolInfo += $"\nCount: {ServiceLocator.Instance.ObstacleCountService.GetCount(ToolData.ObstacleType)}";
                }
                else if (ToolData.DropType != DropType.None)
                {
                    toolInfo += $"\nCount: {ServiceLocator.Instance.DropCountService.GetCount(ToolData.DropType)}";
                }
                else if (ToolData.TargetLayer == Layer.Grid)
                {
                    // Reached only when the tool has neither an obstacle nor a drop type and
                    // targets the Grid layer; it shows the board's base square count.
                    toolInfo += $"\nCount: {ServiceLocator.Instance.Board.GetBaseSquareCount()}";
                }

                // Limit lines appear only when the limit differs from its default, the same test
                // ToolButtons.GetLimitData uses when saving.
                if(ToolData.ObstacleType!=ObstacleType.None && !ObstacleLimit.IsDefault() )
                {
                    toolInfo += $"\nLevelLimit: {ObstacleLimit.levelLimit}";
                    toolInfo += $"\nBoardLimit: {ObstacleLimit.boardLimit}";
                    toolInfo += $"\nImmediateProbability:{ObstacleLimit.immediateProbability}";
                }
                else if(ToolData.DropType!=DropType.None && !DropLimit.IsDefault())
                {
                    toolInfo += $"\nLevelLimit: {DropLimit.levelLimit}";
                    toolInfo += $"\nBoardLimit: {DropLimit.boardLimit}";
                    toolInfo += $"\nImmediateProbability:{DropLimit.immediateProbability}";
                }
            }
            else if (ToolData.BlockType == BlockType.PieBlock)
            {
                toolInfo += $"\nTotal Count: {ServiceLocator.Instance.Board.GetPieCount()}";    
            }
            else if (ToolData.BlockType == BlockType.SmoothieBlock)
            {
                toolInfo += $"\nCount: {ServiceLocator.Instance.Board.GetSmoothieCount()}";
            }
            else if (ToolData.BlockType == BlockType.CupcakeBlock)
            {
                toolInfo += $"\nCount: {ServiceLocator.Instance.Board.GetCupcakeCount()}";
            }
            else if (ToolData.BlockType == BlockType.TableClothBlock)
            {
                toolInfo += $"\nCount: {ServiceLocator.Instance.Board.GetTableClothCount()}";
            }
            
            // Checked after the block branches, so the gnome count is added whatever the block
            // type.
            if (ToolData.GnomeType != GnomeType.None)
            {
                toolInfo += $"\nTotal Count: {ServiceLocator.Instance.Board.GetGnomeCount()}";
            }

            ServiceLocator.Instance.ToolNameText.text = toolInfo;
            
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            ServiceLocator.Instance.ToolNameImage.gameObject.SetActive(false);
        }

        public void SetBlockAmount(int amount)
        {
            ToolData.BlockAmount = amount;
        }

        public void SetPortalIndex(int index)
        {
            ToolData.PortalIndex = index;
        }
    }
}
