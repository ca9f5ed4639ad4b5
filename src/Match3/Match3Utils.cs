/*
 * Declares an empty class with no members in the Match3 namespace.
 */
namespace Match3 {

	public class Match3Utils {
	}
}
