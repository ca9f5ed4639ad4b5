/*
 * Serializable skin set entry: id, names, area number and member item ids, with a membership test.
 */
using System.Collections.Generic;

[System.Serializable]
public class SkinSetData
{
    public int id;
    public string name;
    public string templateName;
    public int areaNo;
    public List<int> itemIdList = new List<int>();

    public bool HasItem(int itemId)
    {
        return itemIdList.Contains(itemId);
    }
}
