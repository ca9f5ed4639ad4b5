// Stand-in for Unity's ExecuteEvents (UnityEngine.EventSystems): sends an event to every active and
// enabled component of an object that implements the handler interface. The pointer events also
// keep the EventSystem's record of which object each pointer is over (pointerEnter/pointerPress).
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public static class ExecuteEvents
    {
        public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

        public static EventFunction<IPointerEnterHandler> pointerEnterHandler { get; } =
            (h, d) => h.OnPointerEnter(ValidateEventData<PointerEventData>(d));
        public static EventFunction<IPointerExitHandler> pointerExitHandler { get; } =
            (h, d) => h.OnPointerExit(ValidateEventData<PointerEventData>(d));
        public static EventFunction<IPointerDownHandler> pointerDownHandler { get; } =
            (h, d) => h.OnPointerDown(ValidateEventData<PointerEventData>(d));
        public static EventFunction<IPointerUpHandler> pointerUpHandler { get; } =
            (h, d) => h.OnPointerUp(ValidateEventData<PointerEventData>(d));
        public static EventFunction<IPointerClickHandler> pointerClickHandler { get; } =
            (h, d) => h.OnPointerClick(ValidateEventData<PointerEventData>(d));
        public static EventFunction<IBeginDragHandler> beginDragHandler { get; } =
            (h, d) => h.OnBeginDrag(ValidateEventData<PointerEventData>(d));
        public static EventFunction<IDragHandler> dragHandler { get; } =
            (h, d) => h.OnDrag(ValidateEventData<PointerEventData>(d));
        public static EventFunction<IEndDragHandler> endDragHandler { get; } =
            (h, d) => h.OnEndDrag(ValidateEventData<PointerEventData>(d));
        public static EventFunction<ISelectHandler> selectHandler { get; } = (h, d) => h.OnSelect(d);
        public static EventFunction<IDeselectHandler> deselectHandler { get; } = (h, d) => h.OnDeselect(d);

        public static T ValidateEventData<T>(BaseEventData data) where T : class
        {
            if (data != null && !(data is T))
            {
                throw new System.ArgumentException($"Invalid type: {data.GetType()} passed to event expecting {typeof(T)}");
            }
            return data as T;
        }

        /// <summary>
        /// Calls the functor on each handler of the target; true when there was at least one.
        /// </summary>
        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor)
            where T : IEventSystemHandler
        {
            if (target == null)
            {
                return false;
            }
            TrackPointer(target, eventData, typeof(T));
            List<T> handlers = GetHandlers<T>(target);
            foreach (T handler in handlers)
            {
                try
                {
                    functor(handler, eventData);
                }
                catch (System.Exception e)
                {
                    Debug.LogException(e);
                }
            }
            return handlers.Count > 0;
        }

        /// <summary>
        /// Sends the event to the nearest object from root upwards that handles it, as a tap on a
        /// button's label reaches the button.
        /// </summary>
        public static GameObject ExecuteHierarchy<T>(GameObject root, BaseEventData eventData, EventFunction<T> callbackFunction)
            where T : IEventSystemHandler
        {
            GameObject handler = GetEventHandler<T>(root);
            return handler != null && Execute(handler, eventData, callbackFunction) ? handler : null;
        }

        public static GameObject GetEventHandler<T>(GameObject root) where T : IEventSystemHandler
        {
            for (Transform t = root != null ? root.transform : null; t != null; t = t.parent)
            {
                if (GetHandlers<T>(t.gameObject).Count > 0)
                {
                    return t.gameObject;
                }
            }
            return null;
        }

        private static List<T> GetHandlers<T>(GameObject go) where T : IEventSystemHandler
        {
            var result = new List<T>();
            foreach (Component component in go.GetComponents<Component>())
            {
                if (component is T handler && (!(component is Behaviour behaviour) || behaviour.isActiveAndEnabled))
                {
                    result.Add(handler);
                }
            }
            return result;
        }

        // As the input module does: a touch is over the object it presses until it is lifted, a hover
        // from enter to exit, and a press elsewhere ends the current selection (an input field's edit).
        private static void TrackPointer(GameObject target, BaseEventData eventData, System.Type handlerType)
        {
            if (!(eventData is PointerEventData pointer))
            {
                return;
            }
            EventSystem eventSystem = pointer.eventSystem;
            if (handlerType == typeof(IPointerEnterHandler))
            {
                pointer.pointerEnter = target;
            }
            else if (handlerType == typeof(IPointerDownHandler))
            {
                pointer.pointerEnter = target;
                pointer.pointerPress = target;
                if (eventSystem != null && GetEventHandler<ISelectHandler>(target) != eventSystem.currentSelectedGameObject)
                {
                    eventSystem.SetSelectedGameObject(null, pointer);
                }
            }
            else if (handlerType == typeof(IPointerUpHandler))
            {
                pointer.pointerPress = null;
                pointer.pointerEnter = null;
            }
            else if (handlerType == typeof(IPointerExitHandler))
            {
                pointer.pointerEnter = null;
            }
            else
            {
                return;
            }
            if (eventSystem != null)
            {
                eventSystem.SetPointer(pointer);
            }
        }
    }
}
