/*
 * Block model for a table cloth, holding its target type and its width and height.
 */
namespace Match3
{
    public class TableClothBlockModel : BlockModel
    {
        public TargetType targetType;
        public int width;
        public int heigth;

        public override bool CheckTriggerSource(TriggerSource source, int sourceId, DropType sourceType = DropType.None)
        {
            // Only TriggerSource.TableClothTarget triggers this block; sourceId and sourceType are
            // ignored.
            if (source == TriggerSource.TableClothTarget)
            {
                return true;
            }

            return false;
        }
    }
}
