/// <summary>
/// The end of one match-3 game in this session.
/// </summary>
public class Match3Result
{
    public int sessionIndex;
    public Match3ResultType resultType;
    public int remainingMoves;
    public int moveLimit;
    public bool isRandomMode;
}
