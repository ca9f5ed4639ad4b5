/*
 * Looks up palette data for a ToolData and saves or restores the per-tool limits. Each lookup
 * takes the first child ToolButton whose ToolData equals the given one under ToolData.Equals, so
 * size, anchor and layer play no part in the match.
 */
using System.Collections.Generic;
using Match3;
using UnityEngine;

namespace Match3Editor{
public class ToolButtons : MonoBehaviour
{
    [SerializeField] private List<ToolButton> Buttons;

    private void OnValidate()
    {
        Buttons=new List<ToolButton>(GetComponentsInChildren<ToolButton>());
    }

    public Sprite GetSprite(ToolData toolData)
    {
        ToolButton button = Buttons.Find(ToolButton =>{ return ToolButton.GetToolData().Equals(toolData);});
        if (button == null)
        {
            // With no matching button the default alpha sprite is used; size and anchor fall back
            // to Vector2.one.
            return ServiceLocator.Instance.ToolManager.DefaultAlphaSprite;
        }
        
        return button.GetSprite();
    }
    public Vector2 GetSize(ToolData toolData)
    {
        ToolButton button = Buttons.Find(ToolButton =>{ return ToolButton.GetToolData().Equals(toolData);});
        if (button == null)
        {
            return Vector2.one;
        }
        
        return button.GetSize();
    }
    public Vector2 GetAnchor(ToolData toolData)
    {
        ToolButton button = Buttons.Find(ToolButton =>{ return ToolButton.GetToolData().Equals(toolData);});
        if (button == null)
        {
            return Vector2.one;
        }
        
        return button.GetAnchor();
    }
    public LimitData GetLimitData()
    {

        LimitData limitData=new LimitData();
        
        foreach (ToolButton toolButton in Buttons)
        {
            // Only non-default limits are saved, and a button with both an obstacle and a drop
            // type contributes only its obstacle limit.
            if (toolButton.GetToolData().ObstacleType !=
                ObstacleType.None && !toolButton.ObstacleLimit.IsDefault())
            {
                limitData.obstacleLimits.Add(toolButton.ObstacleLimit);
            }
            else if(toolButton.GetToolData().DropType!=DropType.None  && !toolButton.DropLimit.IsDefault())
            {
                limitData.dropLimits.Add(toolButton.DropLimit);
            }
        }
        return limitData;
    }
    public void SetLimitData(LimitData limitData)
    {
        if (limitData != null)
        {
            // Clearing every button first means a button with no entry in limitData ends up
            // cleared rather than keeping old values; a null limitData changes nothing.
            foreach (ToolButton button in Buttons)
            {
                button.DropLimit.Clear();
                button.ObstacleLimit.Clear();
            }
            foreach (var limit in limitData.dropLimits)
            {
                // Each saved limit's type needs a button of the same type, or Find returns null
                // and the assignment throws.
                ToolButton button = Buttons.Find((b)=>{ return limit.dropType==b.GetToolData().DropType;});
                button.DropLimit = limit;
            }
            foreach (var limit in limitData.obstacleLimits)
            {
                ToolButton button = Buttons.Find((b)=>{ return limit.obstacleType==b.GetToolData().ObstacleType;});
                button.ObstacleLimit = limit;
            }
        }
    }
}
}
