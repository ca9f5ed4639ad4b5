// Stand-in for the Graphy asset's GraphyManager (Tayx.Graphy): the FPS / memory / audio overlay. It
// keeps the settings the code gives it (enabled, FPS thresholds) and draws nothing. The instance
// that wakes last is GraphyManager.Instance, as with Graphy's singleton.
using UnityEngine;

namespace Tayx.Graphy
{
    public class GraphyManager : MonoBehaviour
    {
        public enum ModuleState
        {
            FULL,
            TEXT,
            BASIC,
            BACKGROUND,
            OFF
        }

        public enum ModulePosition
        {
            TOP_RIGHT,
            TOP_LEFT,
            BOTTOM_RIGHT,
            BOTTOM_LEFT,
            FULL
        }

        public static GraphyManager Instance { get; private set; }

        public int GoodFPSThreshold = 60;
        public int CautionFPSThreshold = 50;

        public bool Enabled { get; private set; } = true;

        private void Awake()
        {
            Instance = this;
        }

        public void Enable()
        {
            Enabled = true;
        }

        public void Disable()
        {
            Enabled = false;
        }
    }
}
