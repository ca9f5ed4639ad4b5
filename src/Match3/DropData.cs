/*
 * Serializable holder of a single DropType, with an empty and a typed constructor.
 */
using System;

namespace Match3
{
    [Serializable]
    public class DropData
    {
        public DropType dropType;

        public DropData()
        { }

        public DropData(DropType type)
        {
            this.dropType = type;
        }
    }
}
