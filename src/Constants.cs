/// <summary>
/// Holds compile-time constants shared across the game: an avatar size, three character template
/// names, integer notification IDs, notification profile strings, two identifier strings, and
/// string keys that name timing measurements and their sub-steps. Each value is a const, so it is
/// copied into calling code when that code compiles, and changing one means rebuilding every
/// assembly that reads it.
/// </summary>
public static class Constants {
    public const int FacebookAvatarSize = 130;

    public const string CharacterTemplateMeg = "Meg";
    public const string CharacterTemplateBruno = "Bruno";
    public const string CharacterTemplateJanet = "Janet";

    /// <summary>
    /// The day-3 and day-7 periodic IDs use 1 and 2, well apart from the 1000-based block below.
    /// </summary>
    public const int NotificationIdPeriodicDay3 = 1;
    public const int NotificationIdPeriodicDay7 = 2;
    /// <summary>
    /// IDs 1000 through 1014 run in order with no gaps or repeats, so a new entry at 1015 keeps
    /// every ID distinct.
    /// </summary>
    public const int NotificationIdCheat = 1000;
    public const int NotificationIdLifeFull = 1001;
    public const int NotificationIdSpinReady = 1002;
    public const int NotificationIdSpinForgotten = 1003;
    public const int NotificationIdSpecialOfferReminder = 1004;
    public const int NotificationIdZendeskMessage = 1005;
    public const int NotificationIdComeback = 1006;
    public const int NotificationIdDailyGiftReady = 1007;
    public const int NotificationIdDailyGiftForgotten = 1008;
    public const int NotificationIdOrangeEventStart = 1009;
    public const int NotificationIdDeliveryEventStart = 1010;
    public const int NotificationIdOrangeEventFinish = 1011;
    public const int NotificationIdDeliveryEventFinish = 1012;
    public const int NotificationIdTournamentFinishing = 1013;
    public const int NotificationIdNextTournament = 1014;

    public const string FluxPlayerPushEnableKey = "playerPushEnabled";
    public const string OneSignalAppId = "YOUR_ONESIGNAL_APP_ID";
    public const string GoogleProjectNumber = "YOUR_GOOGLE_PROJECT_NUMBER";

    /// <summary>
    /// Timer keys are plain strings, so two constants with equal text could not be told apart as
    /// keys.
    /// </summary>
    public const string TimerKeyFluxInit = "FluxInit";
    public const string TimerKeyDataInit = "DataInit";

    public const string TimerKeyTotalDuration = "TotalDuration";

    public const string TimerKeyPrepareParameters = "PrepareParameters";
    public const string TimerKeyPrepareInjection = "PrepareInjection";
    public const string TimerKeyPauseDuration = "PauseDuration";

    public const string TimerKeyAreaLoad = "AreaLoad";
    /// <summary>
    /// TimerSubKey names sit beside the TimerKey they follow: GetCompleted, Process and TintColor
    /// appear under AreaLoad.
    /// </summary>
    public const string TimerSubKeyAreaGetCompleted = "GetCompleted";
    public const string TimerKeyAreaInstantiate = "Instantiate";
    public const string TimerKeyAreaLoadLocator = "LoadLocator";
    public const string TimerSubKeyAreaProcess = "Process";
    public const string TimerSubKeyAreaTintColor = "TintColor";

    public const string TimerKeyComposeGraph = "ExtendedQuest_ComposeGraph";

    public const string TimerKeyMainScene = "MainScene";
    public const string TimerSubKeyMainSceneLoad = "LoadScene";
    public const string TimerSubKeyMainSceneActivate = "ActivateScene";
    public const string TimerSubKeyMainSceneWait = "WaitReady";

    /// <summary>
    /// Profile identifiers are lowercase snake_case strings, unlike the PascalCase timer keys.
    /// </summary>
    public const string NotificationProfileSupport = "support";
    public const string NotificationProfileLives = "lives";
    public const string NotificationProfileEventsAndUpdates = "events_updates";
    public const string NotificationProfileDailyGift = "daily_gift";
    public const string NotificationProfileOfferAndReward = "offer_rewards";

}
