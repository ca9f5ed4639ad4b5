using System.Collections.Generic;
using UnityEngine;

namespace com.calnero.core.objective
{
    /// <summary>
    /// Collection asset listing the objective (quest) type names known to the content tools.
    /// </summary>
    public class ObjectiveTypeCollection : ScriptableObject
    {
        public List<string> Types = new List<string>();
    }
}
