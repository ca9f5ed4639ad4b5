/*
 * Seven trigger origins, with PowerUp first at zero.
 */
namespace Match3 {
	public enum TriggerSource {
		PowerUp,
		Neighbor,
		Hammer,
		Match,
		Merge,
		DropDestroy,
		TableClothTarget,
	}
}
