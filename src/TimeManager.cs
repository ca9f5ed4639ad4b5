using System.Collections.Generic;
using FluxCore.Adaptors;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Named timers of the managers (lives, daily gift, spin, offers, tournaments, timed tasks),
/// counted in server time. Each timer is kept per owner GameObject and key in a saved log, so it
/// runs on while the game is closed; a timer that is bound to its owner calls the owner's
/// ITimeRegister components when it ends. A one-off timer is removed when it ends, a repeating one
/// starts its next period.
/// </summary>
public class TimeManager : MonoBehaviour
{
    private const string PrefsKey = "TimeManager.Entries";

    private Dictionary<string, ActiveTimeEntry> _entries;
    private readonly Dictionary<string, GameObject> _owners = new Dictionary<string, GameObject>();

    private void Awake()
    {
        Load();
    }

    /// <summary>
    /// Ready once the saved timers are read (done here at the latest).
    /// </summary>
    public bool IsReady()
    {
        Load();
        return _entries != null;
    }

    public void startTimeEntry(GameObject owner, string key, float durationSeconds, bool isRepeating = false)
    {
        SetEntry(owner, key, Timestamp.GetServerDateTime(), durationSeconds, isRepeating);
    }

    public void updateAndReboundTimeEntry(GameObject owner, string key, float durationSeconds, bool isRepeating)
    {
        SetEntry(owner, key, Timestamp.GetServerDateTime(), durationSeconds, isRepeating);
    }

    public void updateAndReboundTimeEntry(GameObject owner, string key, System.DateTime endDate, System.DateTime beginDate)
    {
        SetEntry(owner, key, beginDate, (float)(endDate - beginDate).TotalSeconds, false);
    }

    /// <summary>
    /// The saved timer, bound or not; null when there is none.
    /// </summary>
    public ActiveTimeEntry getActiveEntryLog(GameObject owner, string key)
    {
        Load();
        ActiveTimeEntry entry;
        return _entries.TryGetValue(Id(owner, key), out entry) ? entry : null;
    }

    /// <summary>
    /// The timer only while it is bound to its owner; null otherwise.
    /// </summary>
    public ActiveTimeEntry getActiveEntry(GameObject owner, string key)
    {
        var entry = getActiveEntryLog(owner, key);
        return entry != null && entry.isBound ? entry : null;
    }

    public bool activeEntryExists(GameObject owner, string key)
    {
        return getActiveEntry(owner, key) != null;
    }

    public bool activeEntryLogExists(GameObject owner, string key)
    {
        return getActiveEntryLog(owner, key) != null;
    }

    public void reboundTimeEntry(GameObject owner, string key)
    {
        var entry = getActiveEntryLog(owner, key);
        if (entry != null)
        {
            Bind(owner, entry);
        }
    }

    public void reboundAllUnboundedTimeEntries(GameObject owner)
    {
        foreach (var entry in EntriesOf(owner))
        {
            if (!entry.isBound)
            {
                Bind(owner, entry);
            }
        }
    }

    public void reboundAllTimeEntries(GameObject owner)
    {
        foreach (var entry in EntriesOf(owner))
        {
            Bind(owner, entry);
        }
    }

    /// <summary>
    /// Stops calling the owner but keeps the saved timer, which a later rebound picks up again.
    /// </summary>
    public void unboundAndFreezeTimeEntry(ActiveTimeEntry entry)
    {
        entry.isBound = false;
        Save();
    }

    public void deleteTimeEntry(GameObject owner, string key)
    {
        Load();
        if (_entries.Remove(Id(owner, key)))
        {
            Save();
        }
    }

    public void deleteTimeEntryLog(GameObject owner, string key)
    {
        deleteTimeEntry(owner, key);
    }

    private void Update()
    {
        if (_entries == null)
        {
            return;
        }

        var finished = new List<ActiveTimeEntry>();
        foreach (var entry in _entries.Values)
        {
            if (entry.isBound && entry.GetSecondsToFinish() <= 0)
            {
                finished.Add(entry);
            }
        }
        foreach (var entry in finished)
        {
            Finish(entry);
        }
    }

    private void Finish(ActiveTimeEntry entry)
    {
        var id = entry.ownerName + "/" + entry.key;
        GameObject owner;
        _owners.TryGetValue(entry.ownerName, out owner);

        var callTimes = 1;
        if (entry.isRepeating && entry.durationSeconds > 0)
        {
            var elapsed = (Timestamp.GetServerDateTime() - entry.beginDate).TotalSeconds;
            callTimes = Mathf.Max(1, (int)(elapsed / entry.durationSeconds));
            entry.beginDate = entry.beginDate.AddSeconds(callTimes * (double)entry.durationSeconds);
        }
        else
        {
            // Removed before the owner is told, so the owner may start the timer again at once.
            _entries.Remove(id);
        }
        Save();

        if (owner == null)
        {
            entry.isBound = false;
            return;
        }
        foreach (var register in owner.GetComponents<ITimeRegister>())
        {
            register.onTimeFinish(entry.key, callTimes);
        }
    }

    private void SetEntry(GameObject owner, string key, System.DateTime beginDate, float durationSeconds, bool isRepeating)
    {
        Load();
        var entry = new ActiveTimeEntry
        {
            ownerName = owner.name,
            key = key,
            beginDate = beginDate,
            durationSeconds = durationSeconds,
            isRepeating = isRepeating
        };
        _entries[Id(owner, key)] = entry;
        Bind(owner, entry);
    }

    private void Bind(GameObject owner, ActiveTimeEntry entry)
    {
        _owners[owner.name] = owner;
        entry.isBound = true;
        Save();
    }

    private List<ActiveTimeEntry> EntriesOf(GameObject owner)
    {
        Load();
        return new List<ActiveTimeEntry>(_entries.Values).FindAll(entry => entry.ownerName == owner.name);
    }

    private static string Id(GameObject owner, string key)
    {
        return owner.name + "/" + key;
    }

    private void Load()
    {
        if (_entries != null)
        {
            return;
        }
        _entries = new Dictionary<string, ActiveTimeEntry>();
        var saved = PlayerPrefs.GetString(PrefsKey, string.Empty);
        if (string.IsNullOrEmpty(saved))
        {
            return;
        }
        foreach (var entry in JsonConvert.DeserializeObject<List<ActiveTimeEntry>>(saved))
        {
            _entries[entry.ownerName + "/" + entry.key] = entry;
        }
    }

    private void Save()
    {
        PlayerPrefs.SetString(PrefsKey, JsonConvert.SerializeObject(new List<ActiveTimeEntry>(_entries.Values)));
        PlayerPrefs.Save();
    }
}
