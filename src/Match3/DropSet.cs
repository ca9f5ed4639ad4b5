/*
 * Serializable list of drop types with parallel weights, plus two preset sets and a helper that
 * draws distinct types at random.
 */
using System;
using System.Collections.Generic;

namespace Match3
{

    [Serializable]
    public class DropSet
    {
        public List<DropType> dropTypes = new List<DropType>();
        public List<float> dropProbabilities = new List<float>();

        /// <summary>
        /// Shuffles a copy of the types and takes the first count, so results are distinct unless
        /// dropTypes holds duplicates; count must not exceed the number of types, or GetRange
        /// throws.
        /// </summary>
        public List<DropType> GetRandomDropTypes(int count)
        {
            var result = new List<DropType>();
            foreach (var type in this.dropTypes)
            {
                result.Add(type);
            }
            result.Shuffle();
            return result.GetRange(0, count);
        }

        public static DropSet RandomSet()
        {
            return new DropSet()
            {
                dropTypes =
                {
                    DropType.Color1,
                    DropType.Color2,
                    DropType.Color3,
                    DropType.Color4,
                    DropType.Color5
                },
                dropProbabilities =
                {
                    10f,
                    10f,
                    10f,
                    10f,
                    10f
                }
            };
        }

        /// <summary>
        /// Color6 gets weight 0, and because it is not first in the list a weighted pick in
        /// DropSetModel never returns it.
        /// </summary>
        public static DropSet DefaultSet()
        {
            return new DropSet()
            {
                dropTypes =
                {
                    DropType.Color1,
                    DropType.Color2,
                    DropType.Color3,
                    DropType.Color4,
                    DropType.Color5,
                    DropType.Color6
                },
                dropProbabilities =
                {
                    100f,
                    100f,
                    100f,
                    100f,
                    100f,
                    0f
                }
            };
        }
    }
}
