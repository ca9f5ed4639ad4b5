/*
 * Stretches the orange weekly event's window to the whole week, from Sunday hour 0 to Saturday
 * hour 23, then resets that event. Apply is public and takes the manager as a parameter, so it can
 * run without the injected instance.
 */
using System;
using com.calnero.managers.cheatManager;
using Zenject;

public class CheatOrangeEvent : BaseCheat
{
    [Inject] private WeeklyEventManager _weeklyEventManager;

    public override void ApplyCheat()
    {
        Apply(_weeklyEventManager);
    }

    public void Apply(WeeklyEventManager manager)
    {
        WeeklyEventInfo info = manager.eventCollection.weeklyEventDic[WeeklyEventType.OrangeEvent];
        info.startDay = DayOfWeek.Sunday;
        info.startHour = 0;
        info.endDay = DayOfWeek.Saturday;
        info.endHour = 23;

        // The reset runs after the window fields change, so the new window is in place when the
        // event restarts.
        manager.ResetEvent(WeeklyEventType.OrangeEvent);
    }

    public override void Prepare()
    {
    }
}
