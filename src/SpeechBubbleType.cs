/// <summary>
/// Bubble types: wins are positive, losses negative, quit is 10 and user click 1001.
/// </summary>
public enum SpeechBubbleType {
    Default = 0,
    Match3Win = 1,
    Match3EasyWin = 2,
    Match3LastMoveWin = 3,
    Match3Lose = -1,
    Match3LosesInRow = -2,
    Match3Quit = 10,
    UserClick = 1001,
}
