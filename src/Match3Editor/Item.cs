/*
 * Shows one layer of one editor board cell as an image plus a caption, and holds the ToolData last
 * applied to it. ApplyTool places and sizes the image from the tool's anchor and size, writes a
 * caption that depends on the kind of tool, and keeps either a clone or the tool object itself.
 * While counting is enabled, the obstacle and drop counters track only active items: OnEnable adds
 * the current tool, OnDisable removes it, and a tool change while active swaps the old type for
 * the new one.
 */
using Match3;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Match3Editor
{
    public class Item : MonoBehaviour
    {
        [SerializeField] protected Layer Layer;
        [SerializeField] Image Image;
        [SerializeField] protected Text Text;

        public ToolData ToolData;
        /// <summary>
        /// When false, this item never touches the obstacle or drop counters.
        /// </summary>
        protected bool _obstacleCount;

        /// <summary>
        /// Starts the item with a default tool that shows the default alpha sprite, and names the
        /// object after its layer.
        /// </summary>
        public virtual void Init(Layer layer, bool obstacleCountEnable = true)
        {
            ToolData = ToolDataFactory.NewDefault();
            ToolData.Sprite = ServiceLocator.Instance.ToolManager.DefaultAlphaSprite;
            Layer = layer;
            name = layer + "Layer";
            _obstacleCount = obstacleCountEnable;
        }

        /// <summary>
        /// The counters must be updated first, while ToolData still holds the old tool, because
        /// each branch below replaces ToolData. Size is multiplied by 85 to get pixel size, so a
        /// tool sized (2,1) gives a 170x85 image. Cupcake, smoothie, portal and target tools are
        /// cloned so that later edits to the source tool do not change this cell; gnome and plain
        /// tools share the passed object.
        /// </summary>
        public virtual void ApplyTool(ToolData toolData, int edgeIndex = -1)
        {
            CalculateCountChanges(toolData);

            Image.transform.GetComponent<RectTransform>().anchorMin = toolData.Anchor;
            Image.transform.GetComponent<RectTransform>().anchorMax = toolData.Anchor;
            Image.transform.GetComponent<RectTransform>().pivot = toolData.Anchor;
            Image.transform.GetComponent<RectTransform>().sizeDelta = toolData.Size * 85;
            Image.sprite = toolData.Sprite;

            if (toolData.BlockType == BlockType.CupcakeBlock)
            {
                Text.text = string.Empty + toolData.BlockAmount;
                ToolData = (ToolData)toolData.Clone();
            }
            else if (toolData.BlockType == BlockType.SmoothieBlock)
            {
                Text.text = string.Empty;
                foreach (var dropColor in toolData.BlockDrops)
                {
                    if (dropColor != DropType.None)
                    {
                        // Each non-None drop adds one "o" tinted with that drop's color from
                        // DataMaps.DropColors, using rich-text color tags.
                        Text.text += "<color={{color}}>o</color>".Replace("{{color}}", DataMaps.DropColors[dropColor]);
                    }
                }
                ToolData = (ToolData)toolData.Clone();
                // The drop list is copied into a new list so this cell does not share its list
                // with the source tool.
                ToolData.BlockDrops = new List<DropType>(toolData.BlockDrops);
            }
            else if (toolData.MetaType == EditorMetaType.PortalIn)
            {
                Text.text = string.Empty + toolData.PortalIndex;
                ToolData = (ToolData)toolData.Clone();
            }
            else if (toolData.MetaType == EditorMetaType.PortalOut)
            {
                Text.text = string.Empty + toolData.PortalIndex;
                ToolData = (ToolData)toolData.Clone();
            }
            else if (toolData.GnomeType != GnomeType.None)
            {
                ToolData = toolData;
                Text.text = GnomeTypeToShortName(toolData.GnomeType);
            }
            else if (toolData.TargetType != TargetType.None)
            {
                Text.text = toolData.BlockAmount + " " + toolData.TargetType;
                ToolData = (ToolData)toolData.Clone();
            }
            else
            {
                ToolData = toolData;
                Text.text = "";
            }
        }

        /// <summary>
        /// Previews a tool by swapping only the sprite; ToolData and the counters stay unchanged
        /// until ApplyTool.
        /// </summary>
        public virtual void PrepareTool(ToolData toolData)
        {
            Image.sprite = toolData.Sprite;
        }

        /// <summary>
        /// Ends a preview by going back to the sprite of the applied tool.
        /// </summary>
        public virtual void CancelPrepareTool()
        {
            Image.sprite = ToolData.Sprite;
        }

        protected virtual void OnEnable()
        {
            if (!_obstacleCount)
            {
                return;
            }

            if (ToolData != null)
            {
                ServiceLocator.Instance.ObstacleCountService.Increase(ToolData.ObstacleType);
                ServiceLocator.Instance.DropCountService.Increase(ToolData.DropType);
            }
        }

        protected virtual void OnDisable()
        {
            if (!_obstacleCount)
            {
                return;
            }

            if (ToolData != null)
            {
                ServiceLocator.Instance.ObstacleCountService.Decrease(ToolData.ObstacleType);
                ServiceLocator.Instance.DropCountService.Decrease(ToolData.DropType);
            }
        }

        /// <summary>
        /// Items that are inactive in the hierarchy are skipped because they are not counted;
        /// OnEnable counts their tool when they become active.
        /// </summary>
        protected virtual void CalculateCountChanges(ToolData newToolData)
        {
            if (!_obstacleCount)
            {
                return;
            }

            if (gameObject.activeInHierarchy)
            {
                ServiceLocator.Instance.ObstacleCountService.Increase(newToolData.ObstacleType);
                ServiceLocator.Instance.ObstacleCountService.Decrease(ToolData.ObstacleType);

                ServiceLocator.Instance.DropCountService.Increase(newToolData.DropType);
                ServiceLocator.Instance.DropCountService.Decrease(ToolData.DropType);
            }
        }

        public Layer GetLayer()
        {
            return Layer;
        }

        public virtual void SetImageSprite(Sprite sprite)
        {
            Image.sprite = sprite;
        }

        /// <summary>
        /// Keeps the RGB values and changes only the alpha, for both the image and the caption.
        /// </summary>
        public virtual void SetImageAlpha(float value)
        {
            Image.color = new Color(Image.color.r, Image.color.g, Image.color.b, value);
            Text.color = new Color(Text.color.r, Text.color.g, Text.color.b, value);
        }

        public virtual float GetImageAlpha()
        {
            return Image.color.a;
        }

        /// <summary>
        /// H types are written width x height and V types with the numbers swapped, so Gnome2x1V
        /// gives "1x2". Any other type gives "-1".
        /// </summary>
        public static string GnomeTypeToShortName(GnomeType gnomeType)
        {
            if (gnomeType == GnomeType.Gnome2x1H) return "2x1";
            if (gnomeType == GnomeType.Gnome2x1V) return "1x2";
            if (gnomeType == GnomeType.Gnome3x1H) return "3x1";
            if (gnomeType == GnomeType.Gnome3x1V) return "1x3";
            if (gnomeType == GnomeType.Gnome5x2H) return "5x2";
            if (gnomeType == GnomeType.Gnome5x2V) return "2x5";
            return "-1";
        }
    }
}
