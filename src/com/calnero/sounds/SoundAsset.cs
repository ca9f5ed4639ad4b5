using System;

namespace com.calnero.sounds
{
    /// <summary>
    /// One game sound: the id the code plays it by ("1", "2", ...) and the clip name under
    /// Resources "Sounds/".
    /// </summary>
    [Serializable]
    public class SoundAsset
    {
        public string id;
        public string assetName;
    }
}
