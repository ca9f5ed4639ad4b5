using System;

/// <summary>
/// Reads an enum value from its name.
/// </summary>
public static class StringEnumExtensions
{
    /// <summary>
    /// The value named by the text (case ignored), or defaultValue when no value has that name.
    /// </summary>
    public static T ToEnum<T>(this string text, T defaultValue = default(T)) where T : struct
    {
        T value;
        return !string.IsNullOrEmpty(text) && Enum.TryParse(text.Trim(), true, out value) && Enum.IsDefined(typeof(T), value)
            ? value
            : defaultValue;
    }
}
