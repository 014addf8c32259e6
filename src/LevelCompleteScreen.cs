/*
 * End-of-level panel that lights as many star images as the Stars value and raises onNextLevel or
 * onReturn from its buttons. Start reads Stars and NextButtonActive, so they must be set before
 * then. Without a next level, the Next button is disabled and Return gets the focus.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class LevelCompleteScreen : MonoBehaviour
{
    [SerializeField] private Image[] starImages;
    [SerializeField] private Button nextLevelButton;
    [SerializeField] private Button returnButton;

    public int Stars { private get; set; }
    public bool NextButtonActive { get; set; }

    public event Action onNextLevel;
    public event Action onReturn;

    public void Focus()
    {
        var eventSystem = EventSystem.current;
    }
    
    private void Start()
    {
        for (var i = 0; i < starImages.Length; i++)
        {
            if (i < Stars)
            {
                starImages[i].color = Color.white;
            }
            else
            {
                // Unearned stars are made fully transparent rather than removed. For example,
                // Stars 2 with three images leaves the third in place but invisible.
                starImages[i].color = new Color(0f, 0f, 0f, 0f);
            }
        }

        returnButton.onClick.AddListener(HandleReturnClick);

        var eventSystem = EventSystem.current;
        if (NextButtonActive)
        {
            nextLevelButton.onClick.AddListener(HandleNextLevelClick);
            eventSystem.SetSelectedGameObject(nextLevelButton.gameObject);
        }
        else
        {
            nextLevelButton.interactable = false;
            eventSystem.SetSelectedGameObject(returnButton.gameObject);
        }
    }

    private void HandleNextLevelClick()
    {
        onNextLevel?.Invoke();
    }

    private void HandleReturnClick()
    {
        onReturn?.Invoke();
    }
}
