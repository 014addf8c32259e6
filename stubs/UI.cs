// Stand-in for UnityEngine.UI: Image, Button and GridLayoutGroup hold their values; nothing is drawn.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
        public Material material;
        public bool raycastTarget = true;
    }

    /// <summary>A click selects the button and invokes onClick, only while it is interactable.</summary>
    public class Button : Behaviour, IPointerClickHandler, ISubmitHandler
    {
        public UnityEvent onClick = new UnityEvent();
        public bool interactable = true;

        public Image image => GetComponent<Image>();

        public void OnPointerClick(PointerEventData eventData) => Press();

        public void OnSubmit(BaseEventData eventData) => Press();

        private void Press()
        {
            if (!interactable || !isActiveAndEnabled) return;
            EventSystem.current?.SetSelectedGameObject(gameObject);
            onClick.Invoke();
        }
    }

    public class GridLayoutGroup : Behaviour
    {
        public int constraintCount;
    }
}
