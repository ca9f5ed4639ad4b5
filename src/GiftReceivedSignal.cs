/// <summary>
/// Declares an empty class with no members; only its type can distinguish it.
/// </summary>
public class GiftReceivedSignal
{
}
