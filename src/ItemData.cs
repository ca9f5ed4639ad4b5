/*
 * Serializable record of one item's catalog fields, stored in ItemDataCollection.itemList.
 */
using System;
using UnityEngine;

[Serializable]
public class ItemData
{
    public int id;
    public int areaNo;
    public int price;
    public string name;
    public string templateName;
    public bool skinnable;
    public int referenceItemId;
}
