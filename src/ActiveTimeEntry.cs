using System;
using FluxCore.Adaptors;

/// <summary>
/// One timer of TimeManager: started at beginDate (server time) and running durationSeconds.
/// The same record is kept in the saved log, so a timer outlives the session.
/// </summary>
[Serializable]
public class ActiveTimeEntry
{
    public string ownerName;
    public string key;
    public DateTime beginDate;
    public float durationSeconds;
    public bool isRepeating;

    [NonSerialized] public bool isBound;

    public DateTime GetEndDate()
    {
        return beginDate.AddSeconds(durationSeconds);
    }

    /// <summary>
    /// Negative once the end has passed.
    /// </summary>
    public double GetSecondsToFinish()
    {
        return (GetEndDate() - Timestamp.GetServerDateTime()).TotalSeconds;
    }
}
