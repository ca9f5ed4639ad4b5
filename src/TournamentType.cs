/// <summary>
/// A single tournament kind, Default, which is also the zero value.
/// </summary>
public enum TournamentType {
    Default,
}
