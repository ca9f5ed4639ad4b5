/*
 * Plain pair of an area id and a locator name.
 */
using UnityEngine;

public class LocatorData
{
    public int AreaId;
    public string Name;

    public LocatorData(int areaId, string name)
    {
        AreaId = areaId;
        Name = name;
    }
}
