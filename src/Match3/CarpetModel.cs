/*
 * Holds no state or behaviour; its only member is an empty constructor.
 */
namespace Match3
{
    public class CarpetModel
    {
        public CarpetModel()
        {

        }
    }
}
