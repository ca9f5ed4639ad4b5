/*
 * Serializable spawn orders: loop, shuffle, once, or shuffle first.
 */
using System;

namespace Match3 {
	[Serializable]
	public enum SpawnPatternType {
		Loop,
		Shuffle,
		Once,
		ShuffleFirst,
	}
}
