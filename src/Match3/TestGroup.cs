/*
 * Flags enum with A to D as single bits; the combined names OR them, so ABCD = 15.
 */
using System;

namespace Match3 {
	[Flags]
	public enum TestGroup {
		None = 0,
		A = 1 << 0,
		B = 1 << 1,
		C = 1 << 2,
		D = 1 << 3,

		AB = A | B,
		CD = C | D,
		ABC = A | B | C,
		ABCD = A | B | C | D,
	}
}
