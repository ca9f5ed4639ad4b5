using System.Collections.Generic;

namespace com.calnero.managers.cheatManager
{
    /// <summary>
    /// One entry of the cheat menu. Prepare fills the arguments shown for it (through
    /// CheatArgumentHelper) each time it is picked; ApplyCheat runs it with the values entered.
    /// An engine Object, so cheats can look up scene objects (FindObjectsOfType).
    /// </summary>
    public abstract class BaseCheat : UnityEngine.Object
    {
        public readonly Dictionary<string, CheatArgumentBase> argumentDictionary = new Dictionary<string, CheatArgumentBase>();

        public virtual void Prepare()
        {
        }

        public virtual void ApplyCheat()
        {
        }

        /// <summary>
        /// The class name without its "Cheat" prefix, e.g. "Scores" for CheatScores.
        /// </summary>
        public virtual string GetCheatName()
        {
            var name = GetType().Name;
            return name.StartsWith("Cheat") && name.Length > 5 ? name.Substring(5) : name;
        }
    }
}
