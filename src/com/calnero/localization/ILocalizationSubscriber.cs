namespace com.calnero.localization
{
    /// <summary>
    /// Registered with LocalizationManager.AddDelegate; told when the language changes so it can
    /// redraw its texts.
    /// </summary>
    public interface ILocalizationSubscriber : ISubscriber
    {
        void LanguageChanged(LanguageChangedSignal languageChangedSignal);
    }
}
