using System.Collections.Generic;

namespace FluxCore.Collections
{
    /// <summary>
    /// Details that go with every logged action as its "extra": the level collection's version
    /// code and update time.
    /// </summary>
    public class LogExtraDetailed
    {
        public int LevelVersionCode;
        public long LevelUpdateTime;

        public Dictionary<string, object> ToDictionary()
        {
            return new Dictionary<string, object>
            {
                { "levelVersionCode", LevelVersionCode },
                { "levelUpdateTime", LevelUpdateTime }
            };
        }
    }
}
