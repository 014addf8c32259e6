using UnityEngine;
using System;

using UnityEngine.EventSystems;

/// <summary>
/// Class that handles selecting GUI elements on PC so the camera can jump to them
/// </summary>

public class SelectNotifier : MonoBehaviour, ISelectHandler
{
    public event Action selected;

    /// <summary>
    /// Invoked by the EventSystem on selection, including keyboard and gamepad navigation.
    /// </summary>
    public void OnSelect(BaseEventData eventData)
    {
        selected?.Invoke();
    }
}
