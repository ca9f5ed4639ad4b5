/*
 * Serializable tutorial kinds with explicit values from zero to five.
 */
using System;

namespace Match3 {
    [Serializable]
    public enum TutorialType {
        None = 0,
        Swap = 1,
        DoubleClick = 2,
        ClickToContinue = 3,
        Hammer = 4,
        RainbowHammer = 5
    }
}
