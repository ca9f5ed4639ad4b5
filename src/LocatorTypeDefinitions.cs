
/// <summary>
/// Each value's name is the child object name MapAreaLocatorController searches for.
/// </summary>
public class LocatorTypeDefinitions
{
    public enum LocatorGroupTypes
    {
        None = -1,
        AIMegWalkLocators = 0,
        AIBrunoWalkLocators = 1,
        AISpawnLocators = 2
    }
}
