/*
 * Three difficulty tiers, with NormalLevel at zero as the default.
 */
namespace Match3 {
    public enum LevelDifficultyType {
        NormalLevel,
        HardLevel,
        SuperHardLevel,
    }
}
