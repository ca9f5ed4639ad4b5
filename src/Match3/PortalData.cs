/*
 * Describes a portal pair two ways: PortalData keeps the in and out cells as four serializable
 * integers, while PortalModel holds them as SquarePosition values.
 */
namespace Match3
{
    [System.Serializable]
    public class PortalData
    {
        public int inX;
        public int inY;
        public int outX;
        public int outY;
        
        /// <summary>
        /// Leaves all four coordinates at 0.
        /// </summary>
        public PortalData() { }
        
        public PortalData(int inX, int inY, int outX, int outY)
        {
            this.inX = inX;
            this.inY = inY;
            this.outX = outX;
            this.outY = outY;
        }

        /// <summary>
        /// Each setter changes only one end, leaving the other end's coordinates as they were.
        /// </summary>
        public void SetInPosition(int inX,int inY)
        {
            this.inX = inX;
            this.inY = inY;
        }

        public void SetOutPosition(int outX, int outY)
        {
            this.outX = outX;
            this.outY = outY;
        }
    }

    public class PortalModel
    {
        public SquarePosition inPosition;
        public SquarePosition outPosition;

        /// <summary>
        /// Leaves both positions null until assigned.
        /// </summary>
        public PortalModel() { }

        public PortalModel(SquarePosition inPosition, SquarePosition outPosition)
        {
            this.inPosition = inPosition;
            this.outPosition = outPosition;
        }

        public override string ToString()
        {
            // Formats as [in,out] using each SquarePosition's own ToString; a null position prints
            // as empty.
            return string.Format("[{0},{1}]", inPosition, outPosition);
        }
    }
}
