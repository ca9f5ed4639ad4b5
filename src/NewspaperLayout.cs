/// <summary>
/// How a newspaper is shown; the number is what a newspaper message carries (support is 3).
/// </summary>
public enum NewspaperLayout
{
    DailyDrift = 1,
    RelaseNews = 2,
    Support = 3,
}
