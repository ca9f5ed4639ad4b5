/*
 * Four board states, with Lock first and so the zero default.
 */
namespace Match3 {
    public enum BoardState {
        Lock,
        Unlocked,
        Complete,
        Fail
    }
}
