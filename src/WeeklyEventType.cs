/// <summary>
/// Two weekly events numbered from 1, so zero names no member.
/// </summary>
public enum WeeklyEventType {
    DeliveryEvent = 1,
    OrangeEvent = 2,
}
