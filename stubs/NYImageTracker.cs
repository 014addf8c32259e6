// Stand-in for the AR image tracker (no camera here): the host reports its image found or lost,
// and it calls the tracker event handler on its object.
using UnityEngine;

public class NYImageTracker : MonoBehaviour
{
    public void Report(bool found) => gameObject.SendMessage(found ? "OnTrackingFound" : "OnTrackingLost");
}
