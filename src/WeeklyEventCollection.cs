/*
 * Serializable settings for weekly events, plus a ScriptableObject that holds a list of them.
 * After Unity deserializes the asset, OnAfterDeserialize indexes the list by event type into
 * weeklyEventDic, so a later entry of the same type replaces an earlier one. The dictionary is
 * also excluded from Newtonsoft JSON output.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using UnityEngine;


[Serializable]
public class WeeklyEventInfo
{
    public WeeklyEventType eventType;
    public ScoreType scoreType;
    public DayOfWeek startDay;
    public DayOfWeek endDay;

    public int startHour;
    public int endHour;
    public int endDateMarginInSeconds;

    public int everyXWeek;
    public int weekMargin;

    public int minLevel;

    public int bronzeRewardAt;
    public int silverRewardAt;
    public int goldRewardAt;

    public int firstTryReward;
    public int normalReward;


    public string bronzeRewardPackName;
    public string silverRewardPackName;
    public string goldRewardPackName;
}

public class WeeklyEventCollection : ScriptableObject, ISerializationCallbackReceiver
{
	public List<WeeklyEventInfo> weeklyEvents = new List<WeeklyEventInfo>();

	[JsonIgnore]
	public Dictionary<WeeklyEventType, WeeklyEventInfo> weeklyEventDic = new Dictionary<WeeklyEventType, WeeklyEventInfo>();

	public void OnAfterDeserialize()
	{
		foreach (WeeklyEventInfo ev in weeklyEvents)
		{
			weeklyEventDic[ev.eventType] = ev;
		}
	}

	/// <summary>
	/// Left empty because only the list is serialized, and the dictionary is rebuilt from it.
	/// </summary>
	public void OnBeforeSerialize()
	{
	}
}
