/// <summary>
/// Four terminal kinds, Coin to Life, numbered zero to three.
/// </summary>
public enum DropFloatTerminalType {
    Coin,
    Star,
    Level,
    Life,
}
