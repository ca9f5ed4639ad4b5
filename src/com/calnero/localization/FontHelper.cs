namespace com.calnero.localization
{
    /// <summary>
    /// Tells which languages need an extra font bundle: the language list names it per language.
    /// </summary>
    public static class FontHelper
    {
        public class FontConfig
        {
            public string LanguageCode;
            public string BundleName;
        }

        /// <summary>
        /// Null when the language needs no font bundle (or is unknown).
        /// </summary>
        public static FontConfig GetConfig(string languageCode)
        {
            var language = LocalizationManager.Instance.GetLanguages().Find(l => l.LanguageCode == languageCode);
            if (language == null || string.IsNullOrEmpty(language.FontBundle))
            {
                return null;
            }
            return new FontConfig { LanguageCode = language.LanguageCode, BundleName = language.FontBundle };
        }
    }
}
