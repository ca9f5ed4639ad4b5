using System;
using UnityEngine;

namespace Match3
{
    public class SmoothieBlockModel : BlockModel
    {
        public override bool CheckTriggerSource(TriggerSource source, int sourceId, DropType sourceType = DropType.None)
        {
            /**
			 * Only happens if the the smoothie slot is the same as the drop destroyed
			 */
            if (source == TriggerSource.DropDestroy)
            {
                // Triggers only while an unspent slot of the destroyed drop's type remains, since
                // spent types leave dropTypes.
                if(this.dropTypes.Contains(sourceType))
                {
                    return true;
                }
            }

            return false;
        }

        public bool ContainsType(DropType dropType)
        {
            return this.dropTypes.Contains(dropType);
        }
    }
}
