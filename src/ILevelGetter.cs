/// <summary>
/// Gives the player's current level.
/// </summary>
public interface ILevelGetter
{
    int GetLevel();
}
