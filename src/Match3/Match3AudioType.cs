/*
 * Names match-three sound effects, mostly grouped by obstacle, with numbered variants such as
 * BoxDestroy1 and BoxDestroy2. Values are implicit from zero, so reordering or inserting a member
 * renumbers every member after it.
 */
namespace Match3 {
    public enum Match3AudioType {
        BoxClick,
        BoxDestroy1,
        BoxDestroy2,
        HoneyDestroy,
        HoneyFlower1,
        HoneyFlower2,
        HoneyBee,
        IceDestroy1,
        IceDestroy2,
        ChainClick,
        ChainDestroy,
        CandleDestroy1,
        CandleDestroy2,
        CoconutClick,
        CoconutDestroy1,
        CoconutDestroy2,
        JamDestroy,
        JellyClick,
        JellyDestroy,
        WallDestroy,
        Breadster,
        IceCreamDestroy1,
        IceCreamDestroy2,
        TeaCupFall,
        TeaCupDestroy,
        GarlandDestroy,
        GarlandClick,
    }
}
