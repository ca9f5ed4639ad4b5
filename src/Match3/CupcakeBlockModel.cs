/*
 * Cupcake blocks accept power-up, neighbor and hammer triggers and reject all others; sourceId is
 * ignored, so the same source can trigger the block again.
 */
using UnityEngine;

namespace Match3
{
    public class CupcakeBlockModel : BlockModel
    {
        public override bool CheckTriggerSource(TriggerSource source, int sourceId, DropType sourceType = DropType.None)
        {
            if (source == TriggerSource.PowerUp)
            {
                return true;
            }
            if (source == TriggerSource.Neighbor)
            {
                return true;
            }
            if (source == TriggerSource.Hammer)
            {
                return true;
            }

            return false;
        }
    }
}
