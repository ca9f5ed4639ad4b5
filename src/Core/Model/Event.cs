using System;

namespace Core.Model
{
    /// <summary>
    /// A tournament event on the backend: id and start/end (server seconds).
    /// </summary>
    [Serializable]
    public class Event
    {
        public long? id;
        public long? startTime;
        public long? endTime;
    }
}
