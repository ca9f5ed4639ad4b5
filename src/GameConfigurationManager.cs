/*
 * Loads the settings asset during preload and serves typed reads of its string values. Each typed
 * getter formats its default as a string, reads through GetStringConfiguration, then parses, so a
 * missing key yields the default. A value that is present but fails to parse is logged as a
 * high-priority error and also yields the default. GetStringConfiguration needs PreloadAssets to
 * have finished.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using com.calnero.managers;
using FluxCore;
using Match3;

public sealed class GameConfigurationManager : ZenjectBaseManager<GameConfigurationManager> {
    private const string GameConfigurationCollectionPath = "Settings";
    private GameConfigurationCollection _gameConfigurationCollection;
    
    [Obsolete]
    public static GameConfigurationManager Instance;

    protected override IEnumerator PreloadAssets() {
        ReadCollection<GameConfigurationCollection>(GameConfigurationCollectionPath, (collection => _gameConfigurationCollection = collection));
        yield return WaitForAssets();
    }

    protected override IEnumerator InitializeManager() {
        Instance = this;

        SetManagerReady();
        yield break;
    }

    public int GetIntConfiguration(string name, int defaultValue = 0) {
        var stringValue = GetStringConfiguration(name, defaultValue.ToString());
        // Example: a stored "12" returns 12, while a stored "abc" logs an error and returns
        // defaultValue.
        if (int.TryParse(stringValue, out var intVal)) {
            return intVal;
        }

        LogManager.sendLogErrorEvent($"GameConfigurationEntity parse error: {name}", LogPriority.High, nameof(GameConfigurationManager), nameof(GetIntConfiguration));
        return defaultValue;
    }

    public float GetFloatConfiguration(string name, float defaultValue = 0) {
        // The default is formatted with the invariant culture so it parses back unchanged; with
        // AllowThousands a value such as "1,000.5" reads as 1000.5.
        var stringValue = GetStringConfiguration(name, defaultValue.ToString(CultureInfo.InvariantCulture));
        // Settings are parsed with the invariant culture, so a point is their decimal separator.
        if (float.TryParse(stringValue, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out var floatValue)) {
            return floatValue;
        }

        LogManager.sendLogErrorEvent($"GameConfigurationEntity parse error: {name}", LogPriority.High, nameof(GameConfigurationManager), nameof(GetFloatConfiguration));
        return defaultValue;
    }

    public string GetStringConfiguration(string name, string defaultValue = null) {
        var val = _gameConfigurationCollection.GetConfiguration(name);
        return val ?? defaultValue;
    }

    public bool GetBoolConfiguration(string name, bool defaultValue = false) {
        var stringValue = GetStringConfiguration(name, defaultValue.ToString());
        // bool.TryParse ignores case, so "true" and "TRUE" both parse, while "1" does not and
        // falls back to the default.
        if (bool.TryParse(stringValue, out var boolValue)) {
            return boolValue;
        }

        LogManager.sendLogErrorEvent($"GameConfigurationEntity parse error: {name}", LogPriority.High, nameof(GameConfigurationManager), nameof(GetBoolConfiguration));
        return defaultValue;
    }

    public List<T> GetListConfiguration<T>(string name, List<T> defaultValue = null) {
        // The stored value is read as a JSON array; unlike the other getters, a parse failure is
        // not caught here.
        var stringValue = GetStringConfiguration(name, JsonSupport.Serialize(defaultValue));
        return JsonSupport.LoadFromString<List<T>>(stringValue);
    }
}
