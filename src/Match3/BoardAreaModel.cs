/*
 * Runtime form of a board area that keeps its start and end as SquarePosition values instead of
 * raw integers.
 */
namespace Match3
{
    public class BoardAreaModel
    {
        public int index;
        public SquarePosition startPosition;
        public SquarePosition endPosition;
        public bool isSeparated;

        public BoardAreaModel()
        {
        }

        public BoardAreaModel(int index, SquarePosition startPosition, SquarePosition endPosition, bool isSeparated)
        {
            this.index = index;
            this.startPosition = startPosition;
            this.endPosition = endPosition;
            this.isSeparated = isSeparated;
        }

        /// <summary>
        /// Formats as "[index: start,end]", with each position written by its own ToString.
        /// </summary>
        public override string ToString()
        {
            return "[" + index + ": " + startPosition + "," + endPosition + "]";
        }
    }
}
