/*
 * In-place Fisher–Yates shuffles for lists: one uses a shared static Random, and the seeded one
 * gives the same order for the same seed and count.
 */
using System;
using System.Collections.Generic;

namespace Match3
{
    public static class IEnumerableExtensions
    {
        private static Random rng = new Random();

        public static void Shuffle<T>(this IList<T> list)
        {
            int n = list.Count;
            while (n > 1)
            {
                n--;
                // k ranges from 0 to n, so an element can stay in place; with 4 items, the first
                // pass swaps the last slot with any index from 0 to 3.
                int k = rng.Next(n + 1);
                T value = list[k];
                list[k] = list[n];
                list[n] = value;
            }
        }

        public static void Shuffle<T>(this IList<T> list, int seed)
        {
            var random = new Random(seed);
            int n = list.Count;
            while (n > 1)
            {
                n--;
                int k = random.Next(n + 1);
                T value = list[k];
                list[k] = list[n];
                list[n] = value;
            }
        }
    }
}
