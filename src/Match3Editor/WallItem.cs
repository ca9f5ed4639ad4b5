/*
 * Editor cell for the wall layer that tracks four walls, one per edge, in place of the single
 * ToolData that Init clears. ToolDataList and Images share the edge order left, right, up, down,
 * and ApplyTool updates the entry and image at the same index.
 */
using Match3;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Match3Editor
{
    public class WallItem : Item
    {
        [SerializeField, Tooltip("Order: left, right, up, down")]
        public List<Image> Images;

        [HideInInspector]
        public List<ToolData> ToolDataList = new List<ToolData>();

        public override void Init(Layer layer = Layer.Wall, bool obstacleCountEnable = true)
        {
            ToolData = null;
            // Init appends four entries, so it should run once; a second call adds entries that
            // indices 0 to 3 never reach.
            for (int i = 0; i < 4; i++)
            {
                var data = ToolDataFactory.NewDefault();
                data.Sprite = ServiceLocator.Instance.ToolManager.DefaultAlphaSprite;
                ToolDataList.Add(data);
            }
            Layer = layer;
            name = layer + "Layer";
            _obstacleCount = obstacleCountEnable;
        }
        public override void ApplyTool(ToolData toolData, int edgeIndex = -1)
        {
            // An AllLayers tool clears every edge back to no wall with the alpha sprite. Without
            // AllLayers, an edgeIndex of -1 changes nothing.
            if (toolData.AllLayers)
            {
                for (int i = 0; i < 4; i++)
                {
                    ToolDataList[i].ObstacleType = ObstacleType.None;
                    Images[i].sprite = ServiceLocator.Instance.ToolManager.DefaultAlphaSprite;
                }
            }
            else if (edgeIndex > -1)
            {
                // 601 = ObstacleType.WallLeft
                // 601, 602, 603, 604 = Left, Right, Up, Down
                if (toolData.ObstacleType != ObstacleType.None)
                {
                    // The tool's own obstacle type only decides wall or no wall, and the edge
                    // picks which one, so a WallLeft tool at edgeIndex 3 stores WallLeft + 3.
                    ToolDataList[edgeIndex].ObstacleType = ObstacleType.WallLeft + edgeIndex;
                }
                else
                {
                    ToolDataList[edgeIndex].ObstacleType = ObstacleType.None;
                }
                // The image takes the tool's sprite in both cases, so a clearing tool shows its
                // own sprite on that edge.
                Images[edgeIndex].sprite = toolData.Sprite;
            }
        }

        public override void PrepareTool(ToolData toolData)
        {
        }
        public override void CancelPrepareTool()
        {
        }
        protected override void OnEnable()
        {
        }
        protected override void OnDisable()
        {
        }
        protected override void CalculateCountChanges(ToolData newToolData)
        {
        }
        public override void SetImageSprite(Sprite sprite)
        {
            Debug.LogError("SetImageSprite operation not supported for wallItem.");
        }
        public override void SetImageAlpha(float value)
        {
            // Text keeps its RGB and takes the new alpha, and every edge image gets that whole
            // color, RGB included.
            Text.color = new Color(Text.color.r, Text.color.g, Text.color.b, value);
            Images.ForEach(i => i.color = Text.color);
        }

        public override float GetImageAlpha()
        {
            // Alpha is read from Text, which SetImageAlpha keeps equal to the images' alpha.
            return Text.color.a;
        }
    }
}
