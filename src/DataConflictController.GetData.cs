using System.Collections.Generic;

public partial class DataConflictController
{
    /// <summary>
    /// The section under key as T, or null when the data has no such section (or one of another
    /// class).
    /// </summary>
    private static T GetData<T>(Dictionary<string, SerializableData> data, string key) where T : SerializableData
    {
        SerializableData section;
        return data != null && data.TryGetValue(key, out section) ? section as T : null;
    }
}
