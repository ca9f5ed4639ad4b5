using System;
using System.Collections.Generic;

/// <summary>
/// Saved section "Tournaments": the players tournament entry of each tournament type.
/// </summary>
[Serializable]
public class FluxTournamentsData : SerializableData
{
    public Dictionary<string, FluxTournamentData> Tournaments = new Dictionary<string, FluxTournamentData>();
}
