using System;

/// <summary>
/// Base of every saved data section ("Common", "Inventory", ...). A section named Key is the class
/// Flux&lt;Key&gt;Data; DataManager keeps, saves and syncs them, and they are written as JSON of
/// their public fields.
/// </summary>
[Serializable]
public abstract class SerializableData
{
    public const string ClassPrefix = "Flux";
    public const string ClassSuffix = "Data";

    /// <summary>
    /// The section class for a key, e.g. "Common" gives FluxCommonData; null when there is none.
    /// </summary>
    public static Type TypeOfKey(string key)
    {
        var type = typeof(SerializableData).Assembly.GetType(ClassPrefix + key + ClassSuffix);
        return type != null && typeof(SerializableData).IsAssignableFrom(type) && !type.IsAbstract ? type : null;
    }
}
