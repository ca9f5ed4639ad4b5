/*
 * Serializable data for one skin: the index SkinGroup matches on, a name and a price.
 */
using System;
using com.calnero.managers.exchangeManager;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Serialization;

[Serializable]
public class SkinInfo
{
    public int index;
    public string name;
    public ExchangeData price;
}
