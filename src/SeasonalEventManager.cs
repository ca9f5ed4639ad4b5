/*
 * Decides whether the seasonal event is on, with a cheat stored in PlayerPrefs taking precedence
 * over the configured dates. Initialization waits until the configuration manager is ready and
 * then marks itself ready straight away. IsEventActive re-reads and re-parses both dates on every
 * call, so it follows configuration changes.
 */
using System;
using System.Collections;
using System.Globalization;
using com.calnero.managers;
using FluxCore.Adaptors;
using UnityEngine;
using Zenject;

/// <summary>
/// Tells whether the seasonal event (seasonal customers and texts) runs: between the configured
/// SeasonalEvent.StartDate and SeasonalEvent.EndDate (UTC server time, yyyy-MM-dd HH:mm), unless
/// a cheat forces it on or off.
/// </summary>
public class SeasonalEventManager : ZenjectBaseManager<SeasonalEventManager>
{
    private const string CheatKey = "SeasonalEvent.Cheat";

    [Inject] private GameConfigurationManager _configurationManager;

    protected override bool IsUseAssetLoader
    {
        get { return false; }
    }

    protected override bool CanInitialize()
    {
        return base.CanInitialize() && _configurationManager.IsReady();
    }

    protected override IEnumerator InitializeManager()
    {
        SetManagerReady();
        yield break;
    }

    public bool IsEventActive()
    {
        // Any stored cheat value wins, and 0 forces the event off; nothing here deletes the key.
        if (PlayerPrefs.HasKey(CheatKey))
        {
            return PlayerPrefs.GetInt(CheatKey) == 1;
        }

        if (!_configurationManager.IsReady())
        {
            return false;
        }

        DateTime start, end;
        // A missing date reads as an empty string, which fails to parse, so the event is off.
        if (!TryReadDate("SeasonalEvent.StartDate", out start) || !TryReadDate("SeasonalEvent.EndDate", out end))
        {
            return false;
        }

        var now = Timestamp.GetServerDateTime();
        // Start is inclusive and end exclusive, so the event is already over at the exact end
        // time.
        return start <= now && now < end;
    }

    public void SetEventCheatActive(bool active)
    {
        PlayerPrefs.SetInt(CheatKey, active ? 1 : 0);
        PlayerPrefs.Save();
    }

    private bool TryReadDate(string key, out DateTime date)
    {
        // A date without a zone is taken as UTC, and the parsed result is kept in UTC.
        return DateTime.TryParse(_configurationManager.GetStringConfiguration(key, string.Empty), CultureInfo.InvariantCulture,
            DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out date);
    }
}
