/*
 * Pie blocks accept each power-up sourceId only once, recording it in triggerIds. Hammer triggers
 * are accepted each time, unless their id was already recorded by a power-up. All other sources
 * are rejected.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Match3
{
    public class PieBlockModel : BlockModel
    {
        HashSet<int> triggerIds = new HashSet<int>();

        public override bool CheckTriggerSource(TriggerSource source, int sourceId, DropType sourceType = DropType.None)
        {
            if(!triggerIds.Contains(sourceId))
            {
                if (source == TriggerSource.PowerUp)
                {
                    triggerIds.Add(sourceId);
                    return true;
                }
                if (source == TriggerSource.Hammer)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
