/// <summary>
/// Declared for the moment the player has entered their pet's name.
/// </summary>
public class PetNameEnterSignal
{
}
