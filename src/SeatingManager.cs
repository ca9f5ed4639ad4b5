using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Seats customer groups at the tables of the completed areas: a table takes one group at a time
/// and only if it has a free chair for every member.
/// </summary>
public class SeatingManager
{
    public static SeatingManager Instance { get; private set; }

    private readonly Dictionary<int, MapAreaComponent> _areas = new Dictionary<int, MapAreaComponent>();

    public SeatingManager()
    {
        Instance = this;
    }

    public void AddArea(int areaNo, MapAreaComponent area)
    {
        _areas[areaNo] = area;
    }

    public bool IsAreasContains(MapAreaComponent area)
    {
        return _areas.ContainsValue(area);
    }

    /// <summary>
    /// The largest group that a free table can seat; 0 when no table is free.
    /// </summary>
    public int GetMaxSuitableChairCountForGroups()
    {
        return FreeTables().Select(t => t.GetSuitableChairCount()).DefaultIfEmpty(0).Max();
    }

    /// <summary>
    /// A random free table with enough free chairs for the group, or null.
    /// </summary>
    public Table GetSuitableTableFor(int customerCount)
    {
        return FreeTables().Where(t => t.GetSuitableChairCount() >= customerCount).ToList().GetRandomElement();
    }

    private IEnumerable<Table> FreeTables()
    {
        return _areas.Values
            .Where(a => a != null && a.Tables != null)
            .SelectMany(a => a.Tables)
            .Where(t => t != null && t.gameObject.activeInHierarchy && !t.IsReserved());
    }
}
