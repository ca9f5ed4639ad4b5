/// <summary>
/// String helpers; callers bring them in with "using static".
/// </summary>
public static class TorrerenStringExtensions
{
    /// <summary>
    /// The whole number in the text, or defaultValue when the text is not one (or is null).
    /// </summary>
    public static int ParseOrDefault(this string text, int defaultValue = 0)
    {
        int value;
        return int.TryParse(text, out value) ? value : defaultValue;
    }
}
