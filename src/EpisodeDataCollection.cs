/*
 * Asset holding the episode list. After Unity deserializes it, the asset builds two lookups:
 * episodes by number, and the highest-numbered episode of each area. Each episode in that second
 * lookup gets IsEndOfArea set.
 */
using System.Collections.Generic;
using UnityEngine;

public class EpisodeDataCollection : ScriptableObject, ISerializationCallbackReceiver
{
    private readonly Dictionary<int, EpisodeData> _episodeDict = new Dictionary<int, EpisodeData>();
    private readonly Dictionary<int, EpisodeData> _lastEpisodeOfArea = new Dictionary<int, EpisodeData>();

    public List<EpisodeData> episodeList = new List<EpisodeData>();

    public EpisodeData GetEpisodeByNo(int episodeNo)
    {
        // Returns null when no episode has this number.
        _episodeDict.TryGetValue(episodeNo, out var result);
        return result;
    }

    public void OnAfterDeserialize()
    {
        foreach (var episode in episodeList)
        {
            // When two entries share a number, the later entry in the list wins.
            _episodeDict[episode.episodeNo] = episode;

            _lastEpisodeOfArea.TryGetValue(episode.areaNo, out var last);
            // Keeps the highest number per area. For example, area 2 listing episodes 5, 7 and 6
            // keeps 7.
            if (last == null || last.episodeNo < episode.episodeNo)
                _lastEpisodeOfArea[episode.areaNo] = episode;
        }
        foreach (var episodeGroup in _lastEpisodeOfArea)
        {
            _episodeDict[episodeGroup.Value.episodeNo].IsEndOfArea = true;
        }
    }

    public void OnBeforeSerialize()
    {
    }
}
