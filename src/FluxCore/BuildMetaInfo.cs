using UnityEngine;

namespace FluxCore
{
    /// <summary>
    /// Facts written into the build (the Resources text asset "BuildMetaInfo", JSON): the version
    /// the build process generated.
    /// </summary>
    public class BuildMetaInfo
    {
        public const string ResourceName = "BuildMetaInfo";

        public string GeneratedVersion;

        /// <summary>
        /// The build's meta info, or null when the build has none.
        /// </summary>
        public static BuildMetaInfo LoadInfo()
        {
            var asset = Resources.Load<TextAsset>(ResourceName);
            return asset == null || string.IsNullOrEmpty(asset.text) ? null : JsonUtility.FromJson<BuildMetaInfo>(asset.text);
        }
    }
}
