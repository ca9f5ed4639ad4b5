/*
 * Moves a module to one of the manager's module positions.
 */
using UnityEngine;

namespace Tayx.Graphy.UI {
    public interface IMovable {
        void SetPosition(GraphyManager.ModulePosition newModulePosition);
    }
}
