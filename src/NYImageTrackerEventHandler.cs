using UnityEngine;

/// <summary>
/// 这是image_tracker的callback回调函数event handler，
/// 
/// </summary>
[RequireComponent(typeof(NYImageTracker))]
public class NYImageTrackerEventHandler : MonoBehaviour
{

    /// <summary>
    /// Override in a subclass to react when this tracker's image is found; the base only logs.
    /// </summary>
    public virtual void OnTrackingFound()
    { 
        Debug.Log("tracker [" + gameObject.name + "] Found!");

    }

    /// <summary>
    /// This virtual function provides the api to customize callback function.
    /// </summary>
    public virtual void OnTrackingLost()
    {
        Debug.Log("tracker [" + gameObject.name + "] Lost!");
    }

}
