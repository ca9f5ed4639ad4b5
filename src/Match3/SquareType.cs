/*
 * Serializable square kind: None at zero, or Base.
 */
using System;

namespace Match3 {
    [Serializable]
    public enum SquareType
    {
        None,
        Base
    }
}
