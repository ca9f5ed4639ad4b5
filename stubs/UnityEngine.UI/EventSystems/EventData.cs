// Stand-in for Unity's BaseEventData and PointerEventData (UnityEngine.EventSystems): what an event
// carries to its handlers. The start fills them in as the engine's input module would.
namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
        internal readonly EventSystem eventSystem;

        public BaseEventData(EventSystem eventSystem)
        {
            this.eventSystem = eventSystem;
        }
    }

    public class PointerEventData : BaseEventData
    {
        // -1 is the mouse's left button, as in Unity; touches use their finger id.
        public int pointerId = -1;
        public Vector2 position;
        public Vector2 delta;
        public GameObject pointerEnter;
        public GameObject pointerPress;

        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }
    }
}
