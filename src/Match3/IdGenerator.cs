/*
 * Issues sequential integer ids from a static counter that Reset restarts at 1.
 */
namespace Match3
{
    public class IdGenerator
    {
        public const int Undefined = -1;

        private static int generator = 1;

        public static int GetNewId()
        {
            return generator++;
        }

        public static void Reset()
        {
            generator = 1;
        }
    }
}
