/*
 * Three level categories, with Master first and so the zero default.
 */
namespace Match3
{
    public enum LevelType {
       Master,
       Test,
       QA,
    }
}
