namespace com.calnero.localization
{
    /// <summary>
    /// Fired by LocalizationManager after the active language has changed and its texts are loaded.
    /// </summary>
    public class LanguageChangedSignal
    {
        public string LanguageCode;

        public LanguageChangedSignal(string languageCode)
        {
            LanguageCode = languageCode;
        }
    }
}
