/// <summary>
/// Four emotion display kinds, numbered zero to three in order.
/// </summary>
public enum EmotionType {
    Bubble,
    Mark,
    Character,
    Area
};
