/*
 * Re-raises the event system's begin-drag, drag and end-drag callbacks as parameterless C# events
 * and drops the pointer data. Nothing fires when no listener is attached.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class DragHandler : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public event Action beginDrag;
    public event Action drag;
    public event Action endDrag;

    public void OnBeginDrag(PointerEventData data)
    {
        beginDrag?.Invoke();
    }

    public void OnDrag(PointerEventData data)
    {
        drag?.Invoke();
    }

    public void OnEndDrag(PointerEventData data)
    {
        endDrag?.Invoke();
    }
}
