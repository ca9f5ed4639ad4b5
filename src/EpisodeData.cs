/*
 * Serializable episode record holding its number, area and reward lists. EpisodeDataCollection
 * computes IsEndOfArea at load.
 */
using System;
using System.Collections.Generic;
using com.calnero.managers.exchangeManager;

[Serializable]
public class EpisodeData
{
    public int episodeNo;
    public string name;
    public int areaNo;

    public List<ExchangeData> rewards;
    public List<ExchangeData> quarterRewards;
    public List<ExchangeData> thirdQuarterRewards;

    [NonSerialized] public bool IsEndOfArea = false;
}
