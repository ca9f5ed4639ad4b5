/*
 * Loads the "Items" collection during preload, reports ready with no further setup, then answers
 * every item query from that one asset.
 */
using System.Collections;
using System.Collections.Generic;
using com.calnero.managers;
using UnityEngine;

public sealed class ItemDataManager : ZenjectBaseManager<ItemDataManager>
{
    private ItemDataCollection _itemDataCollection;

    protected override IEnumerator PreloadAssets()
    {
        // The callback is the only place the field is set; each query below dereferences it, so
        // calling one before it runs throws NullReferenceException.
        ReadCollection<ItemDataCollection>("Items", collection =>
        {
            _itemDataCollection = collection;
        });

        yield return WaitForAssets();
    }

    protected override IEnumerator InitializeManager()
    {
        SetManagerReady();
        yield break;
    }

    public List<ItemData> GetAllItems()
    {
        return _itemDataCollection.itemList;
    }

    public ItemData GetItemById(int id)
    {
        return _itemDataCollection.itemList.Find(i => i.id == id);
    }

    public ItemData GetItemByTemplateName(string templateName, int areaNo)
    {
        // Both fields must match, so a template name resolves only within the given area.
        return _itemDataCollection.itemList.Find(i => i.templateName == templateName && i.areaNo == areaNo);
    }
}
