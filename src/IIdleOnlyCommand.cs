/// <summary>
/// Marks a cutscene command that runs only in idle cutscenes; in any other mode it completes
/// without running.
/// </summary>
public interface IIdleOnlyCommand
{
}
