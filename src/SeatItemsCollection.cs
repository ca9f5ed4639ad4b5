/*
 * Asset mapping area ids to table data; GetTableDataOf returns the first matching area's stored
 * list, or a new empty list when no area matches.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SeatItemsCollection : ScriptableObject
{

    [SerializeField]
    public List<AreaTableData> TableChairs;

    public List<TableData> GetTableDataOf(int areaId)
    {
        var tableData = TableChairs.Find(areaTableData => areaTableData.AreaId == areaId);

        return tableData == null ? new List<TableData>() : tableData.TableChairs;
    }
}

[Serializable]
public class AreaTableData
{
    public int AreaId;
    public List<TableData> TableChairs;
}
