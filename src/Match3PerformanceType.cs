/// <summary>
/// How the last match-3 game went; the values match SpeechBubbleType's, so a conclusion can pick
/// Meg's comment directly.
/// </summary>
public enum Match3PerformanceType
{
    None = 0,
    Win = 1,
    EasyWin = 2,
    LastMoveWin = 3,
    Lose = -1,
    LosesInRow = -2,
    Quit = 10,
}
