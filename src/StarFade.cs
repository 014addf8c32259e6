/*
 * Sets the alpha of the first Image found in this object or its children at Awake to half on
 * FadeObject and back to full on UnfadeObject.
 */
using UnityEngine;
using UnityEngine.UI;

public class StarFade : MonoBehaviour
{
    private Image img;
    private void Awake()
    {
        img = GetComponentInChildren<Image>();
    }
    public void FadeObject()
    {
        img.color = new Color(img.color.r, img.color.g, img.color.b, .5f);
    }
    public void UnfadeObject()
    {
        img.color = new Color(img.color.r, img.color.g, img.color.b, 1f);
    }
}
