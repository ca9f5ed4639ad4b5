/*
 * Serializable food description; Weight is left out of serialization and set at runtime, and
 * GetWeight exposes it through IWeighted.
 */
using System;
using System.Collections.Generic;
using com.calnero.xml;

[Serializable]
public class FoodInfo : IWeighted {
    public int     Id;
    public string  Name;
    public string  Description;
    public string  Title;
    public List<string> Tips;
    public SpritePath  Thumbnail;
    public int     Order;
    [NonSerialized]
    public int     Weight;

    public int GetWeight() {
        return Weight;
    }
}
