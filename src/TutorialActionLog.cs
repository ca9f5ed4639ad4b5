/// <summary>
/// Action ids logged when a match-3 tutorial ends: a free id next to the rainbow hammer
/// tutorial's 100018.
/// </summary>
public enum TutorialActionLog
{
    HammerTutorialFinished = 100017
}
