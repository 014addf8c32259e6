/*
 * Hub menu element that scales up on pointer hover, or on selection when enlarge is set, and
 * returns to unit scale on exit or deselect. It also changes scenes by name through the loading
 * manager with a sound, or by build index directly, and can quit the application.
 */
using FMODUnity;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class HubNavigation : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, ISelectHandler, IDeselectHandler
{
    private Button button;
    [SerializeField] private EventReference gameSelectionSound;

    [SerializeField] private float _buttonScaleValue;
    [SerializeField] private bool enlarge;
    
    public void OnSelect(BaseEventData eventData)
    {
        if (enlarge)
        {
            EnlargeElement();
        }
    }

    public void OnDeselect(BaseEventData eventData)
    {
        // Setting a fixed unit scale means a deselect also ends any hover enlargement.
        gameObject.transform.localScale = new Vector2(1f, 1f);
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        EnlargeElement();
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        gameObject.transform.localScale = new Vector2(1f, 1f);
    }

    private void EnlargeElement()
    {
        // Sets the scale rather than multiplying it, so a selected element that is also hovered
        // keeps the same size.
        gameObject.transform.localScale = new Vector2(_buttonScaleValue, _buttonScaleValue);
    }
    
    public void LoadScene(string sceneName)
    {
        LoadingManager.Instance.LoadScene(sceneName);
        AudioManager.instance.PlayOneShot(gameSelectionSound, this.transform.position);
    }
    public void ReturnHub()
    {
        // These build-index loads are synchronous and skip the loading screen and the sound.
        SceneManager.LoadScene(0);
    }

    public void PuzzleGame()
    {
        SceneManager.LoadScene(1);
    }

    public void CreatePot()
    {
        SceneManager.LoadScene(2);
    }

    public void Exit()
    {
        Application.Quit();
    }

}
