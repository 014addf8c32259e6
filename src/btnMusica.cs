/*
 * Toggles the user's music mute through AudioManager on click and plays a click sound. It keeps
 * the animator's Active bool equal to the mute state on enable and after each click. Hovering
 * multiplies the scale by _buttonScaleValue, and leaving resets it to one.
 */
using FMODUnity;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Audio;

public class btnMusica : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler,IPointerExitHandler
{
    [SerializeField]
    private EventReference clickSound;
    [SerializeField]
    private float _buttonScaleValue;
    [SerializeField]
    private Animator anim;
    [SerializeField]
    private AudioMixer mixer;
    private FMOD.Studio.Bus musicBus;

    private void Awake()
    {
        musicBus = RuntimeManager.GetBus("bus:/Music");
    }

    private void OnEnable()
    {
        UpdateAnimator();
    }

    //Cuando cliquea al boton de las settings
    public void OnPointerClick(PointerEventData pointerEventData)
    {
        AudioManager.instance.MuteMusicUser();
        // Refreshed after the toggle so the animator shows the new state.
        UpdateAnimator();
        AudioManager.instance.PlayOneShot(clickSound, transform.position);

    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        // Scales from the current size, so a value of 1.2 on scale 1 gives 1.2; exit restores unit
        // scale, not the size from before entering.
        transform.localScale = new Vector2(transform.localScale.x * _buttonScaleValue, transform.localScale.y * _buttonScaleValue);

    }
    public void OnPointerExit(PointerEventData eventData)
    {
        transform.localScale = Vector2.one;
    }

    private void UpdateAnimator()
    {
        if(AudioManager.instance.MusicMutedUser == true)
        {
            anim.SetBool("Active", true); //Muted
        }        
        else
        {
            anim.SetBool("Active", false);
        }
    }
}
