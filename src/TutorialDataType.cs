/// <summary>
/// Tutorial data entries: booster claims, booster uses and two hammer tutorials, with None at zero.
/// </summary>
public enum TutorialDataType {
    None,
    BoosterHammerClaim,
    BoosterRainbowHammerClaim,
    BoosterRainbowClaim,
    BoosterBombFireworkClaim,
    BoosterDoublePlaneClaim,
    BoosterRainbowUse,
    BoosterBombFireworkUse,
    BoosterDoublePlaneUse,
    HammerTutorial,
    RainbowHammerTutorial,
}
