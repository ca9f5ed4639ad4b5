/*
 * Tracks a recurring NPC life gift in PlayerPrefs through a stored start time, a remaining life
 * count and a received flag. InitializeManager loads the count and flag and sets the 48-hour
 * interval, or a cheat interval. IsRewardReady then compares server time with the stored time to
 * decide whether to grant the reward.
 */
using System;
using FluxCore.Adaptors;
using UnityEngine;

public class InboxLifeManager : com.calnero.managers.ZenjectBaseManager<InboxLifeManager>
{
    [Zenject.Inject]
    private com.calnero.managers.cheatManager.CheatManager _cheatManager;

    private const string NPCInboxLifeBeginTime = "NPCInboxLifeBeginTime";
    private const string NPCInboxLifeCount = "NPCInboxLifeCount";
    private const string NPCInboxLifeCheat = "NPCInboxLifeCheat";
    private const string NPCInboxLifeCheatInterval = "NPCInboxLifeCheatInterval";
    private const string NPCInboxLifeRecieved = "NPCInboxLifeRecieved";

    private const int MaxGivenLifeCount = 2;

    private int _interval;
    private int _remainingLifeCount;
    private bool _messsageRecieved;

    public int RemainingLifeCount
    {
        get { return _remainingLifeCount; }
        // Each set writes straight to PlayerPrefs, so the value survives restarts.
        set
        {
            _remainingLifeCount = value;
            PlayerPrefs.SetInt(NPCInboxLifeCount, _remainingLifeCount);
        }
    }

    public bool MessageRecieved
    {
        get { return _messsageRecieved; }
        set
        {
            _messsageRecieved = value;
            if (_messsageRecieved)
                PlayerPrefs.SetInt(NPCInboxLifeRecieved, 1);
            else
                PlayerPrefs.SetInt(NPCInboxLifeRecieved, 0);
        }
    }

    protected override System.Collections.IEnumerator InitializeManager()
    {
        _interval = 48 * 3600; // 48 hours

        if (PlayerPrefs.HasKey(NPCInboxLifeCount))
            RemainingLifeCount = PlayerPrefs.GetInt(NPCInboxLifeCount);

        if (PlayerPrefs.HasKey(NPCInboxLifeRecieved))
            MessageRecieved = PlayerPrefs.GetInt(NPCInboxLifeRecieved) == 1;

        // When cheats are allowed and the cheat flag is set, the interval in seconds is read from
        // prefs. If that key is missing, GetInt returns 0.
        if (_cheatManager.CanCheat() && PlayerPrefs.GetInt(NPCInboxLifeCheat) == 1)
        {
            _interval = PlayerPrefs.GetInt(NPCInboxLifeCheatInterval);
        }

        SetManagerReady();
        yield break;
    }

    private DateTime GetLastLoginTime()
    {
        // The time is stored as the string form of DateTime.ToBinary, so it round-trips through
        // FromBinary.
        var binaryDate = long.Parse(PlayerPrefs.GetString(NPCInboxLifeBeginTime));
        return DateTime.FromBinary(binaryDate);
    }

    public void SetLastLoginTime(DateTime currentDateTime)
    {
        PlayerPrefs.SetString(NPCInboxLifeBeginTime, currentDateTime.ToBinary().ToString());
    }

    public bool IsRewardReady()
    {
        if (RemainingLifeCount <= MaxGivenLifeCount)
        {
            var currentDateTime = Timestamp.GetServerDateTime();
            if (PlayerPrefs.HasKey(NPCInboxLifeBeginTime))
            {
                var lastLoginDateTime = GetLastLoginTime();
                var dif = (currentDateTime - lastLoginDateTime).TotalSeconds;
                // Once the interval has passed, the count refills to 2, the flag is set and the
                // clock restarts. For example, with 48 hours, a stored time 50 hours back gives
                // 180000 seconds, which is at least 172800, so the reward is granted.
                if (dif >= _interval)
                {
                    RemainingLifeCount = MaxGivenLifeCount;
                    MessageRecieved = true;
                    SetLastLoginTime(currentDateTime);
                    return true;
                }
                else
                {
                    // Before the interval has passed, the reward stays ready while lives remain.
                    if (RemainingLifeCount > 0)
                        return true;
                    return false;
                }
            }
            // The first check only records the start time and returns false, so the first reward
            // waits a full interval.
            SetLastLoginTime(currentDateTime);

            return false;
        }
        return false;
    }
}
