/// <summary>
/// A ReservableMapLocator subtype with no members of its own.
/// </summary>
public class IdleWalkMapLocator : ReservableMapLocator
{
}
