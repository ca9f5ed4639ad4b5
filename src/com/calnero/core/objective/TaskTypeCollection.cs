using System.Collections.Generic;
using UnityEngine;

namespace com.calnero.core.objective
{
    /// <summary>
    /// Collection asset listing the task type names known to the content tools.
    /// </summary>
    public class TaskTypeCollection : ScriptableObject
    {
        public List<string> Types = new List<string>();
    }
}
