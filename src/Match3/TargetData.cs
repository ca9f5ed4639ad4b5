/*
 * TargetData is the serialisable goal for a level, holding a target type and a count. TargetModel
 * is the runtime form that also tracks current progress.
 */
using UnityEngine;

namespace Match3
{
    [System.Serializable]
    public class TargetData
    {
        public TargetType type;
        public int goal;

        public TargetData()
        {
        }

        public TargetData(TargetType type, int goal)
        {
            this.type = type;
            this.goal = goal;
        }
    }

    public class TargetModel
    {
        public TargetType targetType;
        public int goal;
        public int current;
        public int maxOnField;
    }
}
