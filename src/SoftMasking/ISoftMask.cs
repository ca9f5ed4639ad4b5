/*
 * Soft mask contract: flags for alive and masking enabled, a paired get and release of replacement
 * materials, and an update for a transform's children.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SoftMasking {
    public interface ISoftMask {
        bool isAlive { get; }
        bool isMaskingEnabled { get; }
        UnityEngine.Material GetReplacement(UnityEngine.Material original);
        void ReleaseReplacement(UnityEngine.Material replacement);
        void UpdateTransformChildren(Transform transform);
    }
}
