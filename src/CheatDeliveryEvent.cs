/*
 * Cheat that sets the delivery event's weekly window to Monday hour 0 through Friday hour 23 and
 * then calls ResetEvent for it. Apply takes the manager as a parameter; ApplyCheat passes in the
 * injected one.
 */
using System;
using com.calnero.managers.cheatManager;
using UnityEngine;
using Zenject;

public class CheatDeliveryEvent : BaseCheat
{
    [Inject]
    private WeeklyEventManager _weeklyEventManager;

    public override void ApplyCheat()
    {
        Apply(_weeklyEventManager);
    }

    public void Apply(WeeklyEventManager manager)
    {
        // The dictionary indexer throws if DeliveryEvent has no entry.
        var eventInfo = manager.eventCollection.weeklyEventDic[WeeklyEventType.DeliveryEvent];

        eventInfo.startDay = DayOfWeek.Monday;
        eventInfo.startHour = 0;
        eventInfo.endDay = DayOfWeek.Friday;
        eventInfo.endHour = 23;
        
        manager.ResetEvent(WeeklyEventType.DeliveryEvent);
    }

    public override void Prepare()
    {
    }
}
