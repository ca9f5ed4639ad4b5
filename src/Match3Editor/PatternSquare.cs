/*
 * Edits one cell of a spawn-pattern grid that holds a drop layer and an obstacle layer as two
 * child Items. Awake finds the Items. Init, run once and guarded by _inited, binds each Item to
 * its layer and blanks it with DefaultAlphaSprite. Mouse input paints or erases the layer the
 * current tool targets. GetPattern reads both layers into a SpawnPatternItem, and SetPattern
 * rebuilds both layers from one.
 */
using Match3;
using UnityEngine;

namespace Match3Editor
{
    public class PatternSquare : MonoBehaviour
    {
        Item DropItem;
        Item ObstacleItem;

        ToolManager _toolManager;

        int x = 0;
        bool _inited = false;

        void Awake()
        {
            // Expects the first child to hold the drop Item at child index 0 and the obstacle Item
            // at index 1; any other hierarchy leaves these fields wrong or null.
            var itemBase = transform.GetChild(0).gameObject;
            DropItem = itemBase.transform.GetChild(0).GetComponent<global::Match3Editor.Item>();
            ObstacleItem = itemBase.transform.GetChild(1).GetComponent<global::Match3Editor.Item>();
        }

        public void Start()
        {
            if (!_inited)
                Init();
        }

        /// <summary>
        /// Init can run before Start when GetPattern or SetPattern is called first, which is why
        /// all three check _inited. It relies on Awake having already found the two Items.
        /// </summary>
        public void Init()
        {
            _toolManager = ServiceLocator.Instance.ToolManager;
            // Records this cell's position among its siblings.
            x = transform.GetSiblingIndex();

            DropItem.Init(Layer.Drop, false);
            ObstacleItem.Init(Layer.UpperDrop, false);

            DropItem.SetImageSprite(ServiceLocator.Instance.ToolManager.DefaultAlphaSprite);
            ObstacleItem.SetImageSprite(ServiceLocator.Instance.ToolManager.DefaultAlphaSprite);

            _inited = true;
        }

        void OnMouseOver()
        {
            // The left button paints: a tool with a drop type goes to the drop layer, otherwise a
            // tool with an obstacle type goes to the obstacle layer. IsToolValid skips tools that
            // have neither type.
            if (Input.GetMouseButton(0) && IsToolValid())
            {
                if (_toolManager.CurrentTool.DropType != DropType.None)
                    DropItem.ApplyTool(_toolManager.CurrentTool);
                else if (_toolManager.CurrentTool.ObstacleType != ObstacleType.None)
                    ObstacleItem.ApplyTool(_toolManager.CurrentTool);
            }
            else if (Input.GetMouseButton(1))
            {
                // The right button erases with CurrentRubber on whichever layer the current tool
                // targets, then resets that layer's stored sprite to DefaultAlphaSprite.
                if (_toolManager.CurrentTool.DropType != DropType.None)
                {
                    DropItem.ApplyTool(_toolManager.CurrentRubber);
                    DropItem.ToolData.Sprite = ServiceLocator.Instance.ToolManager.DefaultAlphaSprite;
                }
                else if (_toolManager.CurrentTool.ObstacleType != ObstacleType.None)
                {
                    ObstacleItem.ApplyTool(_toolManager.CurrentRubber);
                    ObstacleItem.ToolData.Sprite = ServiceLocator.Instance.ToolManager.DefaultAlphaSprite;
                }
            }
        }

        bool IsToolValid()
        {
            return _toolManager.CurrentTool.DropType != DropType.None || _toolManager.CurrentTool.ObstacleType != ObstacleType.None;
        }

        public SpawnPatternItem GetPattern()
        {
            if (!_inited)
                Init();

            var spawnItem = new SpawnPatternItem();

            // A layer that was never painted gets default tool data here, so reading its type
            // below does not dereference null.
            if (DropItem.ToolData == null)
            {
                DropItem.ToolData = ToolDataFactory.NewDefault();
                DropItem.ToolData.Sprite = ServiceLocator.Instance.ToolManager.DefaultAlphaSprite;
            }
            if (ObstacleItem.ToolData == null)
            {
                ObstacleItem.ToolData = ToolDataFactory.NewDefault();
                ObstacleItem.ToolData.Sprite = ServiceLocator.Instance.ToolManager.DefaultAlphaSprite;
            }

            spawnItem.dropType = DropItem.ToolData.DropType;
            spawnItem.obstacleType = ObstacleItem.ToolData.ObstacleType;

            return spawnItem;
        }

        public void SetPattern(SpawnPatternItem data)
        {
            if (!_inited)
                Init();

            // Both layers are reset first, so a cell whose new type is None comes out empty
            // instead of keeping its old content.
            DropItem.ToolData = ToolDataFactory.NewDefault();
            DropItem.SetImageSprite(ServiceLocator.Instance.ToolManager.DefaultAlphaSprite);
            ObstacleItem.ToolData = ToolDataFactory.NewDefault();
            ObstacleItem.SetImageSprite(ServiceLocator.Instance.ToolManager.DefaultAlphaSprite);

            if (data.dropType != DropType.None)
            {
                var dropData = ToolDataFactory.New(data.dropType);
                dropData.Sprite = ServiceLocator.Instance.ToolButtons.GetSprite(dropData);

                DropItem.ApplyTool(dropData);
            }

            if (data.obstacleType != ObstacleType.None)
            {
                var obstacleData = ToolDataFactory.New(data.obstacleType);
                obstacleData.Sprite = ServiceLocator.Instance.ToolButtons.GetSprite(obstacleData);

                ObstacleItem.ApplyTool(obstacleData);
            }
        }
    }
}
