/*
 * Holds the newspaper configured for each app version and finds the one to grant between two
 * versions. Versions are compared as single integers, major × 1 000 000 + minor × 1000 + build.
 * OnValidate stores this integer in each entry's BundleVersion whenever the asset is edited.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public class VersionNewspapersCollection : ScriptableObject
{
    public List<VersionNewspaper> VersionNewspapers;

    public VersionNewspaper CheckAvailableVersionReward(Version minVersion, Version maxVersion)
    {
        // Example: 1.4.2 becomes 1004002. The encoding keeps order only while minor and build stay
        // below 1000. A two-part version such as 1.4 has Build −1 and becomes 1003999, just below
        // 1.4.0.
        var minBundleVersion = minVersion.Major * 1000 * 1000 +
                               minVersion.Minor * 1000 +
                               minVersion.Build;

        var maxBundleVersion = maxVersion.Major * 1000 * 1000 +
                               maxVersion.Minor * 1000 +
                               maxVersion.Build;

        // The range excludes its lower bound, so the last rewarded version is not picked again.
        // The highest matching entry wins, and null is returned when none match.
        return VersionNewspapers.Where(versionNewspaper => versionNewspaper.BundleVersion <= maxBundleVersion && 
                                       versionNewspaper.BundleVersion > minBundleVersion)
                                .OrderBy(versionNewspaper => versionNewspaper.BundleVersion)
                                .LastOrDefault();
    }

    private void OnValidate()
    {
        for (int i = 0; i < VersionNewspapers.Count; i++)
        {
            try
            {
                var version = new Version(VersionNewspapers[i].Version);
                VersionNewspapers[i].BundleVersion = version.Major * 1000 * 1000 +
                                                     version.Minor * 1000 +
                                                     version.Build;
            }
            catch 
            {
                // An entry whose string fails to parse keeps its previous BundleVersion.
                Debug.LogError("VersionNewspapersCollection " + VersionNewspapers[i].Version + " is not a valid version.");
            }
        }

        // Entries are sorted by BundleVersion through CompareTo. The lookup sorts its own results,
        // so it does not depend on this order.
        VersionNewspapers.Sort((a, b) => a.CompareTo(b));
    }
}

[Serializable]
public class VersionNewspaper : IComparable<VersionNewspaper>
{
    public string Version;
    public int BundleVersion;
    public int NewspaperId;

    public int CompareTo(VersionNewspaper other)
    {
        return BundleVersion.CompareTo(other.BundleVersion);
    }
}
