// Stand-in for the game engine (Unity): the event system, pointer events and their routing.
using System.Linq;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IScrollHandler : IEventSystemHandler { void OnScroll(PointerEventData eventData); }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left, Right, Middle }
        public InputButton button;
        public Vector2 scrollDelta;
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
    }

    public class EventSystem : MonoBehaviour
    {
        GameObject selected;
        /// <summary>
        /// Found by searching the scene's objects on every read; Unity's EventSystem.current is a
        /// static that is set when an EventSystem is enabled.
        /// </summary>
        public static EventSystem current => FindObjectOfType<EventSystem>();
        public GameObject currentSelectedGameObject => selected ? selected : null;

        public void SetSelectedGameObject(GameObject target)
        {
            // Only an InputField that is losing the selection reacts, by being deactivated; Unity
            // also sends OnDeselect to the old object and OnSelect to the new one.
            if (selected == target) return;
            var field = selected ? selected.GetComponent<UI.InputField>() : null;
            selected = target;
            if (field) field.DeactivateInputField();
        }

        /// <summary>Sends a pointer event to the first object, from the target up, that handles it.</summary>
        public static bool Execute<T>(GameObject target, System.Action<T> handle) where T : IEventSystemHandler
        {
            for (var t = target ? target.transform : null; t != null; t = t.parent)
            {
                var handlers = t.gameObject.GetComponents<T>().Where(h => !(h is Behaviour b) || b.enabled).ToList();
                if (handlers.Count == 0) continue;
                foreach (var h in handlers)
                {
                    try { handle(h); } catch (System.Exception e) { Engine.Log(e); }
                }
                return true;
            }
            return false;
        }

        /// <summary>A click as the pointer gives it: selects the object and sends the click.</summary>
        public static void Click(GameObject target, PointerEventData.InputButton button = PointerEventData.InputButton.Left)
        {
            var system = current;
            var data = new PointerEventData(system) { button = button };
            if (system && button == PointerEventData.InputButton.Left)
                system.SetSelectedGameObject(target.GetComponent<UI.Selectable>() ? target : null);
            Execute<IPointerClickHandler>(target, h => h.OnPointerClick(data));
        }

        public static void Enter(GameObject target) => Execute<IPointerEnterHandler>(target, h => h.OnPointerEnter(new PointerEventData(current)));
        public static void Exit(GameObject target) => Execute<IPointerExitHandler>(target, h => h.OnPointerExit(new PointerEventData(current)));
        public static void Scroll(GameObject target, float dy) =>
            Execute<IScrollHandler>(target, h => h.OnScroll(new PointerEventData(current) { scrollDelta = new Vector2(0, dy) }));
    }

    /// <summary>Pointer enter and exit bound to methods, as a scene's event trigger holds them.</summary>
    public class EventTrigger : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        public Events.UnityEvent onPointerEnter = new Events.UnityEvent(), onPointerExit = new Events.UnityEvent();
        public void OnPointerEnter(PointerEventData eventData) => onPointerEnter.Invoke();
        public void OnPointerExit(PointerEventData eventData) => onPointerExit.Invoke();
    }
}
