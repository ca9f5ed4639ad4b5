/*
 * Records the chosen boosters, mapping each booster type to whether it is unlimited.
 */
using System.Collections.Generic;
using Match3;

namespace Match3
{
    public class BoosterSelections
    {
        public Dictionary<BoosterType, bool> selections = new Dictionary<BoosterType, bool>();

        public void Add(BoosterType type, bool isUnlimited)
        {
            // Dictionary.Add throws on a type that is already present, so Clear has to run before
            // the selections are rebuilt.
            this.selections.Add(type,isUnlimited);
        }

        public void Clear()
        {
            this.selections.Clear();
        }
    }
}
