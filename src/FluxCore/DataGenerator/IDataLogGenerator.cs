using System.Collections.Generic;

namespace FluxCore.DataGenerator
{
    /// <summary>
    /// Builds the log details of one saved section (device and cloud copies) for a data conflict.
    /// </summary>
    public interface IDataLogGenerator
    {
        Dictionary<string, object> GetLogExtra(string keyword, SerializableData currentData, SerializableData cloudData);
    }
}
