/*
 * System is imported for Serializable; the enum lists None and four block kinds.
 */
using System;

namespace Match3 {
    [Serializable]
    public enum BlockType {
        None,
        CupcakeBlock,
        SmoothieBlock,
        TableClothBlock,
        PieBlock,
    }
}
