// Stand-in for Unity's EventSystems: UIBehaviour, the EventSystem (current, selection, drag threshold; nothing is drawn, so no raycast hits), the input modules, the event data and the handler interfaces.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.EventSystems
{
    /// <summary>The base of every UI component: a MonoBehaviour whose messages subclasses may override.</summary>
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake() { }
        protected virtual void OnEnable() { }
        protected virtual void Start() { }
        protected virtual void OnDisable() { }
        protected virtual void OnDestroy() { }

        public virtual bool IsActive() { return isActiveAndEnabled; }
    }

    public interface IEventSystemHandler { }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
    public interface IDropHandler : IEventSystemHandler { void OnDrop(PointerEventData eventData); }
    public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData eventData); }
    public interface IDeselectHandler : IEventSystemHandler { void OnDeselect(BaseEventData eventData); }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { currentEventSystem = eventSystem; }
        public EventSystem currentEventSystem { get; }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public Vector2 position { get; set; }
        public Vector2 pressPosition { get; set; }
        public GameObject pointerDrag { get; set; }
    }

    public struct RaycastResult
    {
        public GameObject gameObject { get; set; }
    }

    /// <summary>The current EventSystem is the first one enabled, as in Unity; it keeps the selected object.</summary>
    public class EventSystem : UIBehaviour
    {
        static readonly List<EventSystem> _systems = new List<EventSystem>();
        GameObject _selected;

        public static EventSystem current { get { return _systems.Count > 0 ? _systems[0] : null; } }

        public int pixelDragThreshold { get; set; } = 10;
        public bool alreadySelecting { get; private set; }

        protected override void OnEnable() { _systems.Add(this); }
        protected override void OnDisable() { _systems.Remove(this); }

        /// <summary>Deselects the old object and selects the new one, telling their select and deselect handlers.</summary>
        public void SetSelectedGameObject(GameObject selected)
        {
            if (alreadySelecting) return;
            alreadySelecting = true;
            try
            {
                if (selected == _selected) return;
                var data = new BaseEventData(this);
                foreach (var h in Handlers<IDeselectHandler>(_selected)) h.OnDeselect(data);
                _selected = selected;
                foreach (var h in Handlers<ISelectHandler>(_selected)) h.OnSelect(data);
            }
            finally { alreadySelecting = false; }
        }

        static List<T> Handlers<T>(GameObject go)
        {
            if (go == null) return new List<T>();
            return go.GetComponents<Component>().Where(c => !(c is Behaviour b) || b.isActiveAndEnabled).OfType<T>().ToList();
        }

        /// <summary>Nothing is drawn, so the pointer hits nothing: the list is left empty.</summary>
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults) { raycastResults.Clear(); }

        /// <summary>Nothing is drawn, so the pointer is never over a UI object.</summary>
        public bool IsPointerOverGameObject() { return false; }
    }

    /// <summary>An input module needs an EventSystem on its object (Unity's RequireComponent adds one).</summary>
    public abstract class BaseInputModule : UIBehaviour
    {
        protected override void Awake()
        {
            if (GetComponent<EventSystem>() == null) gameObject.AddComponent<EventSystem>();
        }
    }

    public class StandaloneInputModule : BaseInputModule { }
}
