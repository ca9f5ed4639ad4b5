/*
 * Five editor pointer tools, with None at zero as the default.
 */
namespace Match3Editor {
    public enum PointerType {
        None,
        Pen,
        Rectangle,
        SpawnPattern,
        Drag
    }
}
