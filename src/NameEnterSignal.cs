/// <summary>
/// Declared for the moment the player has entered their name.
/// </summary>
public class NameEnterSignal
{
}
