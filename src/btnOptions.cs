/*
 * Settings button that flips the animator's Active bool on every click and plays a click sound;
 * hovering scales it up by _buttonScaleValue and leaving sets the scale back to one.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using FMODUnity;


public class btnOptions : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler,IPointerExitHandler
{
    [SerializeField]
    private EventReference clickSound;
    //Animator del boton    
    [SerializeField]
    private Animator anim;
    [SerializeField]
    private float _buttonScaleValue;
    [SerializeField]
    private bool enlarge;

    private FMOD.Studio.Bus musicBus;
    private FMOD.Studio.Bus sfxBus;

    private float Musicvolume;
    private float SFXvolume;

    //Cuando cliquea al boton de las settings
    public void OnPointerClick(PointerEventData pointerEventData)
    {
        musicBus.getVolume(out Musicvolume);

        // The bool is read back on each click, so the animator, not a field here, holds the
        // toggled state.
        if (anim.GetBool("Active") != true)
        {
            anim.SetBool("Active", true);         
        }
        else
        {
            anim.SetBool("Active", false);
        }

        AudioManager.instance.PlayOneShot(clickSound, transform.position);
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        // Multiplies the current scale; the exit handler resets it to one rather than dividing
        // back.
        transform.localScale = new Vector2(transform.localScale.x * _buttonScaleValue, transform.localScale.y * _buttonScaleValue);
    }
    public void OnPointerExit(PointerEventData eventData)
    {
        transform.localScale = Vector2.one;
    }
}
