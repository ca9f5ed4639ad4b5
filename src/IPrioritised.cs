/// <summary>
/// An entry that competes by priority; the highest priority wins.
/// </summary>
public interface IPrioritised
{
    int GetPriority();
}
