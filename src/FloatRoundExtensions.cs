using System;

/// <summary>
/// Rounding of prices.
/// </summary>
public static class FloatRoundExtensions
{
    /// <summary>
    /// Rounds up to the given number of decimals, e.g. 4.991f.RoundUp(2) is 5.00 and 4.981f is 4.99.
    /// </summary>
    public static float RoundUp(this float value, int decimals)
    {
        double factor = Math.Pow(10, decimals);
        return (float)(Math.Ceiling(Math.Round(value * factor, 4)) / factor);
    }
}
