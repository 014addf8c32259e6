/*
 * Raises a parameterless drop event when the event system reports a drop on this object.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class DropHandler : MonoBehaviour, IDropHandler
{
    public event Action drop;

    public void OnDrop(PointerEventData data)
    {
        drop?.Invoke();
    }
}
