/*
 * Builds lookup keys for target types by appending the TargetType member's name, taken from
 * ToString, to a fixed singular or plural prefix.
 */
namespace Match3 {

	public class Match3TranslationKeyService {

		public static string GetSingularTargetKey (TargetType targetType) {
			return "match3.target.singular." + targetType.ToString();
		}

		public static string GetPluralTargetKey (TargetType targetType) {
			return "match3.target.plural." + targetType.ToString();
		}
	}
}
