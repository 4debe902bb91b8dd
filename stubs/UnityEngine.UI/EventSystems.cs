// Stand-in for UnityEngine.EventSystems (pointer handler interfaces, event data, EventSystem) and ExecuteEvents.Tap, through which the console player taps a UI object.
using System;

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour
    {
    }

    public class EventSystem : UIBehaviour
    {
    }

    public interface IEventSystemHandler
    {
    }

    public interface IPointerEnterHandler : IEventSystemHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    public interface IPointerExitHandler : IEventSystemHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }

    public interface IPointerDownHandler : IEventSystemHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler : IEventSystemHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public class BaseEventData
    {
        /// <summary>
        /// Unity's BaseEventData keeps the event system it is given; this one discards it.
        /// </summary>
        public BaseEventData(EventSystem eventSystem)
        {
        }
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton
        {
            Left = 0,
            Right = 1,
            Middle = 2,
        }

        public PointerEventData(EventSystem eventSystem)
            : base(eventSystem)
        {
        }

        public Vector2 position { get; set; }
        public InputButton button { get; set; }
    }

    public static class ExecuteEvents
    {
        // Enter, down, up, click, exit to every handler on the object; before each event, handlers
        // that are disabled or destroyed (and an inactive object) are skipped, as Unity's event system does.
        public static void Tap(GameObject target)
        {
            // Unity's ExecuteEvents has no Tap; it sends one event at a time through Execute, with
            // event data tied to a live event system rather than null as here.
            PointerEventData data = new PointerEventData(null);
            data.position = Input.mousePosition;
            data.button = PointerEventData.InputButton.Left;
            Send<IPointerEnterHandler>(target, h => h.OnPointerEnter(data));
            Send<IPointerDownHandler>(target, h => h.OnPointerDown(data));
            Send<IPointerUpHandler>(target, h => h.OnPointerUp(data));
            Send<IPointerClickHandler>(target, h => h.OnPointerClick(data));
            Send<IPointerExitHandler>(target, h => h.OnPointerExit(data));
        }

        static void Send<T>(GameObject target, Action<T> handle) where T : class, IEventSystemHandler
        {
            if (target == null || !target.activeInHierarchy)
            {
                return;
            }
            foreach (Component c in target.GetComponents<Component>())
            {
                T handler = c as T;
                Behaviour b = c as Behaviour;
                if (handler == null || c == null || (b != null && !b.enabled) || !target.activeInHierarchy)
                {
                    continue;
                }
                try
                {
                    handle(handler);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
    }
}
