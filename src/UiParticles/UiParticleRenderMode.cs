using System;
using UnityEngine;

namespace UiParticles {

    /// <summary>
    /// Billboard is 0 and StreachedBillboard is 1. Unity saves the number, so appending keeps saved
    /// settings but reordering changes them.
    /// </summary>
    [Serializable]
    public enum UiParticleRenderMode {

        /// <summary>Particles always face the camera.</summary>
        Billboard,

        /// <summary>Particles are not rotatable. Each particle is scaled and offsetted for its movement direction.</summary>
        // Based on SpriteRenderMode.Stretch https://docs.unity3d.com/ScriptReference/ParticleSystemRenderMode.Stretch.html
        StreachedBillboard,
    }
}
