/*
 * Loads a language's settings icon sprite from Resources, building the path from the language code
 * plus a small or big suffix.
 */
using UnityEngine;

public static class LanguageExt
{
    private const string baseName = "LanguageIcons/UI_settings_icon_";
    private const string BIG = "_big";
    private const string SMALL = "_small";

    public static Sprite GetSmallIcon(this com.calnero.localization.Language lang)
    {
        // For code "en" this gives "LanguageIcons/UI_settings_icon_en_small". Resources.Load
        // returns null when no sprite exists at that path.
        var icon = baseName + lang.LanguageCode + SMALL;
        var s = Resources.Load<Sprite>(icon);
        return s;
    }

    public static Sprite GetBigIcon(this com.calnero.localization.Language lang)
    {
        var icon = baseName + lang.LanguageCode + BIG;
        var s = Resources.Load<Sprite>(icon);
        return s;
    }
}
