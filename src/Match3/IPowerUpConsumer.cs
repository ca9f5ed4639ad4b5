/*
 * Implementers expose one parameterless Clear method.
 */
namespace Match3 {
	public interface IPowerUpConsumer {
		void Clear();
	}
}
