/*
 * Exposes an integer order and a method that maps one material to another.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SoftMasking {
    public interface IMaterialReplacer {
        int order { get; }
        UnityEngine.Material Replace(UnityEngine.Material material);
    }
}
