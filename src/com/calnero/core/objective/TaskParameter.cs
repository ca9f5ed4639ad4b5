using System;

namespace com.calnero.core.objective
{
    /// <summary>
    /// A named setting of a task, e.g. "Y" (minutes to wait) or "ItemId".
    /// </summary>
    [Serializable]
    public class TaskParameter
    {
        public string Key;
        public string Value;
    }
}
