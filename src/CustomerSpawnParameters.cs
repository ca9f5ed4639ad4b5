/*
 * Bundles the spawn and seating settings CustomerManager reads, taking the initial sitting count
 * from a per-episode table.
 */
using System.Collections.Generic;

public class CustomerSpawnParameters
{
    /// <summary>
    /// Maps an episode number to its initial sitting customer count; episodes missing from the
    /// table fall back to 4.
    /// </summary>
    public static Dictionary<int, int> EpisodeInitialSittingCustomerCounts = new Dictionary<int, int>()
    {
        {0, 0 },
        {1, 0 },
        {6, 0 },
        {7, 1 },
        {8, 1 },
        {9, 2 },
        {33, 3 },
        {34, 3 },
        {35, 3 },
        {36, 4 },
        {37, 4 },
        {56, 4 },
        {57, 4 },
        {58, 4 },
    };

    public readonly int MaxCustomer;
    public readonly int InitialSittingCustomerMin;
    public readonly int InitialSittingCustomerMax;
    public readonly int SitDurationMin;
    public readonly int SitDurationMax;
    public readonly int SpawnMultiplierMin;
    public readonly int SpawnMultiplierMax;
    public readonly int SpawnPeriodMax;
    public readonly int SpawnPeriodMaxSalt;
    /// <summary>
    /// Fixed values the constructor does not set; they give a short-period range of 10 to 20.
    /// </summary>
    public readonly int SpawnPeriodMin = 10;
    public readonly int SpawnPeriodMinSalt = 10;


    public CustomerSpawnParameters(
        int maxCustomer,
        int currentEpisodeId,
        int sitDurationMin,
        int sitDurationMax,
        int spawnMultiplierMin,
        int spawnMultiplierMax,
        int spawnPeriodMax)
    {
        MaxCustomer = maxCustomer;
        // Min and max come from the same lookup, so the initial count has no spread.
        InitialSittingCustomerMin = GetEpisodeCustomerCount(currentEpisodeId);
        InitialSittingCustomerMax = GetEpisodeCustomerCount(currentEpisodeId);
        SitDurationMin = sitDurationMin;
        SitDurationMax = sitDurationMax;
        SpawnMultiplierMin = spawnMultiplierMin;
        SpawnMultiplierMax = spawnMultiplierMax;
        SpawnPeriodMax = spawnPeriodMax;
        // With 120 this is (int)(99.6 - 120) = -20, so the long-period range becomes 100 to 120.
        SpawnPeriodMaxSalt = (int) (spawnPeriodMax * 0.83f - SpawnPeriodMax);
    }

    public int GetEpisodeCustomerCount(int episodeId)
    {
        if (EpisodeInitialSittingCustomerCounts.TryGetValue(episodeId,out var customerCount))
        {
            return customerCount;
        }

        return 4;
    }
}
