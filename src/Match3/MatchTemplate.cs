/*
 * Describes a match shape as a list of board positions plus a priority and the power-up drop type
 * it yields. Add, Priority and PowerUp each return the same instance, so a template can be built
 * in one chained expression.
 */
using System.Collections.Generic;

namespace Match3
{
    public class MatchTemplate
    {
        public List<SquarePosition> positions = new List<SquarePosition>();
        public int priority;
        public DropType powerUp;

        public MatchTemplate()
        {
        }

        public MatchTemplate Add(SquarePosition position)
        {
            positions.Add(position);
            return this;
        }

        public MatchTemplate Priority(int priority)
        {
            this.priority = priority;
            return this;
        }

        public MatchTemplate PowerUp(DropType powerUpType)
        {
            powerUp = powerUpType;
            return this;
        }

        public DropType GetPowerUpType()
        {
            return powerUp;
        }
    }
}
