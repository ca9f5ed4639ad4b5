/*
 * Sets a module's state, with a flag that makes the update silent.
 */
using UnityEngine;

namespace Tayx.Graphy.UI {
    public interface IModifiableState {
        void SetState(GraphyManager.ModuleState newState, bool silentUpdate);
    }
}
