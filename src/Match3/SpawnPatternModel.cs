/*
 * Runtime cursor over a spawn pattern. PopItem returns the item at counter and then advances it.
 * At the end of the list, Once patterns clear it, so later pops return a new default item. Other
 * pattern types wrap to zero, and Shuffle and ShuffleFirst reshuffle on each wrap. ShuffleFirst
 * also shuffles once on construction.
 */
using System.Collections.Generic;

namespace Match3
{
	public class SpawnPatternModel
	{
		public SpawnPatternType type;

		public bool isImmediateSpawnAvailable;
		public bool isGenerator;
		public int counter;

		public List<SpawnPatternItem> patternItems = new List<SpawnPatternItem>();
	
		public SpawnPatternModel() {}

		/// <summary>
		/// Items are added to this model's own list, so shuffling reorders this list only and
		/// leaves the data's list untouched, although both lists share the item objects.
		/// </summary>
		public SpawnPatternModel(SpawnPatternData data)
		{
			this.type = data.type;
			foreach (var item in data.patternItems)
			{
				patternItems.Add(item);
			}
			if (type == SpawnPatternType.ShuffleFirst)
			{
				patternItems.Shuffle();
			}
			isImmediateSpawnAvailable = data.isImmediateSpawnAvailable;
			isGenerator = data.isGenerator;
		}

		public SpawnPatternItem PopItem()
		{
			if (patternItems.Count > 0)
			{
				var item = patternItems[counter];
				IncreaseCounter();
				return item;
			}
			
			return new SpawnPatternItem();
		}

		void IncreaseCounter()
		{
			counter++;
			if (counter >= patternItems.Count)
			{
				if (type != SpawnPatternType.Once)
				{
					ResetCounter();
				}
				else
				{
					patternItems.Clear();
				}
			}
		}

		void ResetCounter()
		{
			counter = 0;
            if (type == SpawnPatternType.Shuffle || type == SpawnPatternType.ShuffleFirst)
            {
                patternItems.Shuffle();
            }
		}
	}
}
