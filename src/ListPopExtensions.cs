using System.Collections.Generic;

/// <summary>
/// Takes an element out of a list.
/// </summary>
public static class ListPopExtensions
{
    /// <summary>
    /// Removes the element at index and returns it; throws when there is none.
    /// </summary>
    public static T PopAt<T>(this List<T> list, int index)
    {
        T element = list[index];
        list.RemoveAt(index);
        return element;
    }
}
