using System;
using System.Collections.Generic;

/// <summary>
/// Runs an action on every element of a sequence, e.g. files.ForEach(File.Delete).
/// </summary>
public static class EnumerableExtensions
{
    public static void ForEach<T>(this IEnumerable<T> items, Action<T> action)
    {
        foreach (var item in items)
        {
            action(item);
        }
    }
}
