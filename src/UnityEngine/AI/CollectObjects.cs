/*
 * Declares, in UnityEngine.AI, three collection scopes: All, Volume and Children.
 */
using UnityEngine;
using UnityEngine.AI;

namespace UnityEngine.AI {
    public enum CollectObjects {
        All,
        Volume,
        Children
    }
}
