/*
 * Formats arrays and dictionaries as brace-wrapped, comma-separated text for logs, such as {1, 2}
 * or {a:1, b:2}; a null collection prints null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class DebugUtils 
{

    public static string ToString(Array array)
    {
        if (array == null) { return "null"; }
        return "{" + string.Join(", ", array.Cast<object>().Select(o => o.ToString()).ToArray()) + "}";
    }
 
    public static string ToString<TKey, TValue>(Dictionary<TKey, TValue> dict)
    {
        if (dict == null) { return "null"; }
        return "{" + string.Join(", ", dict.Select(kvp => kvp.Key + ":" + kvp.Value).ToArray()) + "}";
    }
}
