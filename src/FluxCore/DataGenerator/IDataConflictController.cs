using System.Collections.Generic;

namespace FluxCore.DataGenerator
{
    /// <summary>
    /// Decides whether the cloud copy of the saved data is ahead of the device's copy.
    /// </summary>
    public interface IDataConflictController
    {
        bool HasConflict(Dictionary<string, SerializableData> currentData, Dictionary<string, SerializableData> cloudData);
    }
}
