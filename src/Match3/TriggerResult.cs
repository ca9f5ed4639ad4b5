/*
 * Three trigger outcomes; Pass is zero and the default.
 */
namespace Match3 {
	public enum TriggerResult {
		Pass,
		Hit,
		Deny,
	}
}
