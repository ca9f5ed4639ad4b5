/*
 * Holds area records as a ScriptableObject asset. It finds one by number or by template name with
 * a linear scan that returns the first match in list order, or null when none matches.
 */
using System.Collections.Generic;
using UnityEngine;

public class AreaDataCollection : ScriptableObject
{
    public List<AreaData> areaList = new List<AreaData>();

    public AreaData GetAreaByNo(int areaNo)
    {
        foreach (AreaData area in areaList)
        {
            if (area.areaNo == areaNo)
            {
                return area;
            }
        }

        return null;
    }
    
    public AreaData GetAreaByTemplateName(string templateName)
    {
        foreach (AreaData area in areaList)
        {
            if (area.templateName == templateName)
            {
                return area;
            }
        }

        return null;
    }
}
