using System;

namespace com.calnero.utils
{
    /// <summary>
    /// Small general helpers.
    /// </summary>
    public static class Utils
    {
        /// <summary>
        /// One of the enum's values, each equally likely.
        /// </summary>
        public static T GetRandomEnum<T>() where T : struct, Enum
        {
            var values = (T[])Enum.GetValues(typeof(T));
            return values[UnityEngine.Random.Range(0, values.Length)];
        }
    }
}
