// Stand-in for UnityEngine.EventSystems: the event system, pointer data and the handler interfaces.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour { }

    public class EventSystem : UIBehaviour
    {
        static EventSystem currentField;
        GameObject selected;
        /// <summary>
        /// SetSelectedGameObject below only stores the object; Unity also sends deselect and select
        /// events to the old and new objects.
        /// </summary>
        public static EventSystem current { get { return currentField ? currentField : (currentField = FindObjectOfType<EventSystem>()); } set { currentField = value; } }
        public GameObject currentSelectedGameObject { get { return selected; } }
        public bool sendNavigationEvents = true;
        public void SetSelectedGameObject(GameObject go) { selected = go; }
        public void SetSelectedGameObject(GameObject go, BaseEventData data) { selected = go; }
        /// <summary>
        /// Always false in this stub; Unity reports whether the pointer is over a UI object.
        /// </summary>
        public bool IsPointerOverGameObject() { return false; }
    }

    public class BaseInputModule : UIBehaviour { }
    public class StandaloneInputModule : BaseInputModule { }

    public class AbstractEventData { public bool used; public void Use() { used = true; } }
    public class BaseEventData : AbstractEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
        public GameObject selectedObject;
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left, Right, Middle }
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public Vector2 position;
        public InputButton button;
        public GameObject pointerPress;
        public GameObject pointerEnter;
        public int clickCount = 1;
    }

    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface ISubmitHandler : IEventSystemHandler { void OnSubmit(BaseEventData eventData); }
    public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData eventData); }
    public interface IDeselectHandler : IEventSystemHandler { void OnDeselect(BaseEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

    public enum EventTriggerType { PointerEnter, PointerExit, PointerDown, PointerUp, PointerClick, Drag, Drop, Scroll, UpdateSelected, Select, Deselect, Move, InitializePotentialDrag, BeginDrag, EndDrag, Submit, Cancel }

    /// <summary>
    /// Only the five pointer handlers are implemented, so entries of any other EventTriggerType
    /// never fire, unlike Unity, whose trigger handles them all.
    /// </summary>
    public class EventTrigger : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
    {
        public class TriggerEvent : UnityEvent<BaseEventData> { }
        public class Entry { public EventTriggerType eventID = EventTriggerType.PointerClick; public TriggerEvent callback = new TriggerEvent(); }
        public List<Entry> triggers = new List<Entry>();
        void Fire(EventTriggerType t, BaseEventData d) { foreach (Entry e in triggers.ToArray()) if (e.eventID == t) e.callback.Invoke(d); }
        public virtual void OnPointerDown(PointerEventData d) { Fire(EventTriggerType.PointerDown, d); }
        public virtual void OnPointerUp(PointerEventData d) { Fire(EventTriggerType.PointerUp, d); }
        public virtual void OnPointerClick(PointerEventData d) { Fire(EventTriggerType.PointerClick, d); }
        public virtual void OnPointerEnter(PointerEventData d) { Fire(EventTriggerType.PointerEnter, d); }
        public virtual void OnPointerExit(PointerEventData d) { Fire(EventTriggerType.PointerExit, d); }
    }
}
