namespace FluxCore
{
    /// <summary>
    /// Where the app runs: the editor, a development player, or the production build.
    /// </summary>
    public enum DevelopmentPlatform
    {
        Editor,
        AndroidPlayer,
        IPhonePlayer,
        PRODUCTION
    }
}
