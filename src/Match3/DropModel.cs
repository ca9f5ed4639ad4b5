/*
 * Base drop state: the type, a unique id from IdGenerator, and flags read elsewhere for matching,
 * moving, swapping, shuffling, rainbow selection and power-up effects; subclasses override
 * IsMatch.
 */
namespace Match3
{
    public class DropModel
    {
        public int guid;
        public DropType type;
        public bool isMatchable;
        public bool isMovable = true;
        public bool isSwapable = true;
        public bool affectedByPowerUp = true;
        public bool allowShuffle = true;
        public bool allowRainbowSelection;
        public bool isPowerUp;
        public bool isCreatedByCombo;

        public DropModel(DropType type)
        {
            this.type = type;
            this.guid = IdGenerator.GetNewId();
        }

        public virtual bool IsMatch(DropType dropType)
        {
            return this.type == dropType;
        }

        /// <summary>
        /// Routes through the virtual type overload, so a subclass that overrides only that
        /// overload changes both.
        /// </summary>
        public virtual bool IsMatch(DropModel dropModel)
        {
            return this.IsMatch(dropModel.type);
        }
    }
}
