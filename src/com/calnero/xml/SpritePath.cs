using System;

namespace com.calnero.xml
{
    /// <summary>
    /// A sprite named in the game data (e.g. a food's thumbnail), looked up by SpriteName in its
    /// atlas.
    /// </summary>
    [Serializable]
    public class SpritePath
    {
        public string SpriteName;
    }
}
