// Stand-in for Unity's UnityEngine.EventSystems: UIBehaviour, event data, handler interfaces, ExecuteEvents.
using System.Linq;

namespace UnityEngine.EventSystems
{
    /// <summary>Base of the UI components: the messages as protected virtual methods.</summary>
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected UIBehaviour()
        {
        }

        protected virtual void OnEnable()
        {
        }

        protected virtual void Start()
        {
        }

        protected virtual void OnDisable()
        {
        }

        protected virtual void OnRectTransformDimensionsChange()
        {
        }

        protected virtual void OnDidApplyAnimationProperties()
        {
        }

        public virtual bool IsActive() => isActiveAndEnabled;
    }

    public class EventSystem : UIBehaviour
    {
    }

    public class BaseEventData
    {
        /// <summary>
        /// The event system is dropped, whereas Unity's BaseEventData keeps it.
        /// </summary>
        public BaseEventData(EventSystem eventSystem)
        {
        }
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton
        {
            Left = 0
        }

        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }

        public InputButton button { get; set; }
        public Vector2 position { get; set; }
        public bool useDragThreshold { get; set; } = true;

        /// <summary>Overlay canvases only: no camera.</summary>
        public Camera pressEventCamera => null;
    }

    public interface IEventSystemHandler
    {
    }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public interface IInitializePotentialDragHandler : IEventSystemHandler
    {
    }

    public interface IDragHandler : IEventSystemHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    public interface ISubmitHandler : IEventSystemHandler
    {
    }

    public static class ExecuteEvents
    {
        public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

        public static EventFunction<IPointerClickHandler> pointerClickHandler { get; } = (h, e) => h.OnPointerClick((PointerEventData)e);
        public static EventFunction<IDragHandler> dragHandler { get; } = (h, e) => h.OnDrag((PointerEventData)e);

        /// <summary>Calls every handler on the object itself (scripts only while active and enabled); true if any.</summary>
        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
        {
            T[] handlers = target.GetComponents<T>().Where(h => !(h is Behaviour b) || b.isActiveAndEnabled).ToArray();
            foreach (T handler in handlers)
            {
                // An exception from a handler reaches the caller and skips the remaining handlers,
                // whereas Unity's ExecuteEvents logs it and goes on to the next handler.
                functor(handler, eventData);
            }

            return handlers.Length > 0;
        }
    }
}
