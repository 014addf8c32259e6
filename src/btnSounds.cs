/*
 * Same flow as the music button, but for sound effects: a click toggles the user's SFX mute in
 * AudioManager, UpdateAnimator sets Active to match SfxMutedUser, and the click sound plays.
 * OnEnable syncs the animator so it is right whenever the button is shown.
 */
using FMODUnity;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Audio;


public class btnSounds : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler,IPointerExitHandler
{
    [SerializeField]
    private EventReference clickSound;
    [SerializeField]
    private float _buttonScaleValue;
    [SerializeField]
    private Animator anim;
    [SerializeField]
    private AudioMixer mixer;

    private FMOD.Studio.Bus sfxBus;

    private void Awake()
    {
        sfxBus = RuntimeManager.GetBus("bus:/SFX");
    }

    private void OnEnable()
    {
        UpdateAnimator();
    }
    //Cuando cliquea al boton de las settings
    public void OnPointerClick(PointerEventData pointerEventData)
    {              
        AudioManager.instance.MuteSfxUser();
        // Runs after the toggle so the animator reflects the new mute state.
        UpdateAnimator();
        AudioManager.instance.PlayOneShot(clickSound, transform.position);
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        // Hovering grows the button from its current scale by _buttonScaleValue; exit snaps it
        // back to scale one.
        transform.localScale = new Vector2(transform.localScale.x * _buttonScaleValue, transform.localScale.y * _buttonScaleValue);
    }
    public void OnPointerExit(PointerEventData eventData)
    {
        transform.localScale = Vector2.one;
    }

    private void UpdateAnimator()
    {
        if (AudioManager.instance.SfxMutedUser == true)
        {
            anim.SetBool("Active", true); //Muted
        }
        else
        {
            anim.SetBool("Active", false);
        }
    }
}
