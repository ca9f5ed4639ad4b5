using System.Text;
using Newtonsoft.Json;

namespace FluxCore
{
    /// <summary>
    /// Small helpers over backend data: JSON parsing and joining values into one string.
    /// </summary>
    public static class FluxUtils
    {
        /// <summary>
        /// Reads a JSON document as T; null or empty text gives default(T).
        /// </summary>
        public static T parse<T>(string json)
        {
            if (string.IsNullOrEmpty(json))
            {
                return default(T);
            }
            return JsonConvert.DeserializeObject<T>(json);
        }

        /// <summary>
        /// Joins the values' texts with nothing between them; null values add nothing.
        /// </summary>
        public static string stringArrayToString(params object[] values)
        {
            var builder = new StringBuilder();
            foreach (var value in values)
            {
                if (value != null)
                {
                    builder.Append(value);
                }
            }
            return builder.ToString();
        }
    }
}
