using System;
using System.Collections.Generic;

namespace com.calnero.core.assetloader
{
    /// <summary>
    /// Fetches asset bundles ahead of use, so later loads find them cached.
    /// </summary>
    public interface IAssetLoader
    {
        bool IsBundleCached(string bundleName);
        bool IsAllBundlesCached(string[] bundleNames);
        void PrefetchAssetBundle(string bundleName, Action<bool> onComplete);
        void PrefetchAssetBundles(string[] bundleNames, Action<List<string>, List<string>> onComplete);
    }
}
