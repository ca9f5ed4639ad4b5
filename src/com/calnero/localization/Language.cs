using System;

namespace com.calnero.localization
{
    /// <summary>
    /// One language the game can show: its code (the translation file suffix, e.g. "en") and its
    /// own name as shown in the language list. FontBundle names the asset bundle with the font it
    /// needs, empty when the default font covers it.
    /// </summary>
    [Serializable]
    public class Language
    {
        public string LanguageCode;
        public string Name;
        public string FontBundle;
    }
}
