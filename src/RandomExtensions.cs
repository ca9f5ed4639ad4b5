using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Random picks from lists: any element, by weight, and the entries of the highest priority.
/// </summary>
public static class RandomExtensions
{
    /// <summary>
    /// A uniformly random element, or the default value for an empty list.
    /// </summary>
    public static T GetRandomElement<T>(this IList<T> list)
    {
        if (list == null || list.Count == 0)
        {
            return default(T);
        }

        return list[UnityEngine.Random.Range(0, list.Count)];
    }

    /// <summary>
    /// Picks an element with a chance proportional to its weight; entries of weight zero or less
    /// are never picked. The default value when nothing can be picked.
    /// </summary>
    public static T GetWeightedRandom<T>(this IList<T> list) where T : IWeighted
    {
        if (list == null)
        {
            return default(T);
        }

        int total = list.Where(e => e.GetWeight() > 0).Sum(e => e.GetWeight());
        if (total <= 0)
        {
            return default(T);
        }

        int roll = UnityEngine.Random.Range(0, total);
        foreach (var element in list)
        {
            int weight = element.GetWeight();
            if (weight <= 0)
            {
                continue;
            }

            if (roll < weight)
            {
                return element;
            }

            roll -= weight;
        }

        return default(T);
    }

    /// <summary>
    /// The entries that share the highest priority, in their order.
    /// </summary>
    public static List<T> GetMostPrioritised<T>(this IList<T> list) where T : IPrioritised
    {
        if (list == null || list.Count == 0)
        {
            return new List<T>();
        }

        int best = list.Max(e => e.GetPriority());
        return list.Where(e => e.GetPriority() == best).ToList();
    }
}
