/// <summary>
/// Marks a cutscene command that still runs in full when its cutscene is skipped.
/// </summary>
public interface INotSkipableCommand
{
}
