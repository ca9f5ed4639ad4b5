/*
 * Asset holding the item list, searched linearly; each lookup returns the first match or null.
 * Matching by template name here ignores areaNo, unlike ItemDataManager.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ItemDataCollection : ScriptableObject
{
    public List<ItemData> itemList = new List<ItemData>();

    public ItemData GetItemById(int id)
    {
        var itemData = itemList.FirstOrDefault(it => it.id == id);
        return itemData;
    }

    public ItemData GetItemByTemplateName(string templateName)
    {
        var itemData = itemList.FirstOrDefault(it => it.templateName == templateName);
        return itemData;
    }
}
