// Stand-in for UnityEngine.EventSystems: selection with OnSelect and OnDeselect, Submit on the
// selected object, and the pointer events that the host delivers to the object it targets.
using System;
using System.Linq;

namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
        /// <summary>
        /// The event system argument is dropped in this stub; Unity's BaseEventData keeps it.
        /// </summary>
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
    }

    public interface IEventSystemHandler { }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData eventData); }
    public interface IDeselectHandler : IEventSystemHandler { void OnDeselect(BaseEventData eventData); }
    public interface ISubmitHandler : IEventSystemHandler { void OnSubmit(BaseEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
    public interface IDropHandler : IEventSystemHandler { void OnDrop(PointerEventData eventData); }

    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current { get; set; }

        public GameObject firstSelectedGameObject;
        private GameObject selected;
        private bool moduleActive;

        public GameObject currentSelectedGameObject => selected;

        public void SetSelectedGameObject(GameObject go)
        {
            if (go == selected) return;
            var old = selected;
            selected = go;
            if (old != null) Send<IDeselectHandler>(old, h => h.OnDeselect(new BaseEventData(this)));
            if (go != null) Send<ISelectHandler>(go, h => h.OnSelect(new BaseEventData(this)));
        }

        private static void Send<T>(GameObject go, Action<T> call)
        {
            // Every handler of type T on the object gets the event here, enabled or not; Unity's
            // ExecuteEvents skips handlers on behaviours that are not active and enabled.
            foreach (var h in go.components.OfType<T>().ToList())
            {
                try { call(h); }
                catch (Exception e) { Host.Report(e); }
            }
        }

        /// <summary>The input module selects firstSelectedGameObject when it starts, if nothing is.</summary>
        internal void ActivateModule()
        {
            if (moduleActive) return;
            moduleActive = true;
            if (selected == null && firstSelectedGameObject != null) SetSelectedGameObject(firstSelectedGameObject);
        }

        internal static void SubmitPressed()
        {
            if (current == null || !current.isActiveAndEnabled) return;
            current.ActivateModule();
            if (Input.GetButtonDown("Submit") && current.selected != null && current.selected.activeInHierarchy)
                Send<ISubmitHandler>(current.selected, h => h.OnSubmit(new BaseEventData(current)));
        }

        /// <summary>
        /// Delivers a pointer event to the first handler at or under target; an Image that takes no
        /// raycasts lets the pointer through, except for a drag already under way. Returns whether
        /// a handler took it.
        /// </summary>
        public static bool Pointer<T>(GameObject target, Action<T, PointerEventData> call, bool dragging = false) where T : class
        {
            var handler = target.GetComponentInChildren<T>() as Component;
            if (handler == null) return false;
            var image = handler.GetComponent<UI.Image>();
            if (image != null && !image.raycastTarget && !dragging) return false;
            Input.mousePosition = handler.transform.position;
            try { call((T)(object)handler, new PointerEventData(current)); }
            catch (Exception e) { Host.Report(e); }
            return true;
        }

        private void OnEnable() => current = this;

        private void OnDestroy()
        {
            if (current == this) current = null;
        }
    }
}
