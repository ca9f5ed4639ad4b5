/*
 * Maps a test group name onto the TestGroup enum with Enum.Parse, which throws when the text names
 * no member. GetActiveTestGroup parses the name that FluxManager reports.
 */
using UnityEngine;
using FluxCore;

namespace Match3 {
	public class TestGroupUtility {

		public static TestGroup FromString (string group) {
			return (TestGroup)System.Enum.Parse(typeof(TestGroup), group);
		}

		public static TestGroup GetActiveTestGroup () {
			return TestGroupUtility.FromString(SingletonComponent<FluxManager>.Instance.getTestGroup());
		}
	}
}
