/*
 * Holds drop types with parallel weights and picks one at random by weight. A model is copied from
 * a serialized DropSet or built empty, GetSubDropSet derives a copy without one type, and
 * EasyModeAdjust lowers one weight in place, which changes later GetRandomDropType results.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Match3
{
    public class DropSetModel
    {
        public List<DropType> dropTypes = new List<DropType>(); // list of drop types in set
        public List<float> dropProbabilities = new List<float>(); // probability factor for drop type

        public DropSetModel()
        {

        }

        /// <summary>
        /// AddRange copies the entries, so later changes to this model do not alter the DropSet.
        /// </summary>
        public DropSetModel(DropSet dropSetData)
        {
            this.dropTypes.AddRange(dropSetData.dropTypes);
            this.dropProbabilities.AddRange(dropSetData.dropProbabilities);
        }

        public DropType GetRandomDropType(bool additionalDropMode = false)
        {
            var allTypes = new List<DropType>();
            allTypes.AddRange(dropTypes);
            var allProbabilities = new List<float>();
            allProbabilities.AddRange(dropProbabilities);
            // additionalDropMode ignores the weights and returns the DropType whose value is 1 to
            // 6, since Unity's integer Range excludes the upper bound.
            if(additionalDropMode)
            {
                var t = UnityEngine.Random.Range(1, 7);
                return (DropType)t;
            }
            var totalWeight = 0f;
            foreach (var p in allProbabilities)
            {
                totalWeight += p;
            }
            // Cumulative pick: with weights 100, 100, 100, 100, 100, 0 the total is 500, and rnd
            // 250 passes 100 and 200 and returns the third type at 300. A zero-weight type can be
            // returned only when it is first and rnd is exactly 0.
            var rnd = UnityEngine.Random.Range(0f, totalWeight);
            var weightIndex = 0f;
            var index = 0;
            foreach (var dropType in allTypes)
            {
                weightIndex += allProbabilities[index];
                index++;
                if (rnd <= weightIndex)
                {
                    return dropType;
                }
            }
            // Reached when no type's cumulative weight reaches rnd, as with an empty list.
            return DropType.None;
        }

        /// <summary>
        /// Copies every entry except the first one equal to exclude; when exclude is absent,
        /// IndexOf gives -1 and the copy is complete.
        /// </summary>
        public DropSetModel GetSubDropSet(DropType exclude)
        {
            var set = new DropSetModel();
            var anotherIndex = this.dropTypes.IndexOf(exclude);
            for (int i = 0; i < this.dropTypes.Count; i++)
            {
                if (i != anotherIndex)
                {
                    set.dropTypes.Add(this.dropTypes[i]);
                    set.dropProbabilities.Add(this.dropProbabilities[i]);
                }
            }
            return set;
        }

        /// <summary>
        /// Lowers the weight of the least likely color not named by the level targets, scaled by
        /// how many types still have weight, and returns whether one was changed.
        /// </summary>
        public bool EasyModeAdjust(List<TargetData> targets)
        {
            // This local list shadows the field, which is reached through this.
            List<DropType> dropTypes = new List<DropType>();
            foreach (var target in targets)
            {
                switch (target.type)
                {
                    case TargetType.Color1:
                        dropTypes.Add(DropType.Color1);
                        break;
                    case TargetType.Color2:
                        dropTypes.Add(DropType.Color2);
                        break;
                    case TargetType.Color3:
                        dropTypes.Add(DropType.Color3);
                        break;
                    case TargetType.Color4:
                        dropTypes.Add(DropType.Color4);
                        break;
                    case TargetType.Color5:
                        dropTypes.Add(DropType.Color5);
                        break;
                    case TargetType.Color6:
                        dropTypes.Add(DropType.Color6);
                        break;
                }
            }
            var dropTypeLeft = 0;
            // Starting at 999 means only weights below 999 can be chosen, and the strict
            // comparison keeps the first of equal weights.
            var minProb = 999f;
            var minDropType = DropType.None;
            var dropTypeIndex = -1;
            for (int i = 0; i < this.dropTypes.Count; i++)
            {
                // check if drop type is present in probabilities
                if (dropProbabilities[i] > 0)
                {
                    // Every positive weight counts, targeted or not.
                    dropTypeLeft++;
                    if (dropProbabilities[i] < minProb)
                    {
                        // find min fractions, which is not targeted by level
                        if (!dropTypes.Contains(this.dropTypes[i]))
                        {
                            minProb = dropProbabilities[i];
                            minDropType = this.dropTypes[i];
                            dropTypeIndex = i;
                        }
                    }
                }
            }

            var mul = 1f;
            // Counts above 6 keep the multiplier at 1.
            switch (dropTypeLeft)
            {
                case 0:
                case 1:
                    mul = 1f;
                    break;
                case 2:
                    mul = 0.5f;
                    break;
                case 3:
                    mul = 0.4f;
                    break;
                case 4:
                    mul = 0.25f;
                    break;
                case 5:
                    mul = 0.15f;
                    break;
                case 6:
                    mul = 0.1f;
                    break;
            }

            if (dropTypeIndex != -1)
            {
                // Example: the default set with Color1 targeted has 5 positive weights, so mul is
                // 0.15 and Color2, the first untargeted weight of 100, drops to 15. The floor of 5
                // also raises any chosen weight below 5 up to 5.
                this.dropProbabilities[dropTypeIndex] = Mathf.Max(5, this.dropProbabilities[dropTypeIndex] * mul);
                return true;
            }
            return false;
        }
    }
}
