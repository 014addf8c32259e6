/*
 * Gallery screen that lays out one button per cup that has all three pieces, tracks which button
 * is selected, and lets Remove and Edit act on that cup. Each created button is mapped back to its
 * Cup in a dictionary, which EditCup and DeleteCup read through the current selection. A selection
 * shows by activating the button's first child. After a delete, nothing is selected until another
 * cup button is clicked.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;

using FMODUnity;
using FMOD.Studio;

public class CupGalleryUI : MonoBehaviour
{
    [SerializeField] private EventReference deleteSound, selectSound;

    [SerializeField] private Button _buttonMold;
    [SerializeField] private Button _buttonAddMold;
    [SerializeField] private Button _buttonRemove;
    [SerializeField] private Button _buttonEdit;

    [SerializeField] private GameObject _gridListContent;

    [SerializeField] private EventSystem _eventSystem;
    
    private HubNavigation _hubNavigation;

    private GameObject _buttonSelected;

    /// <summary>
    /// Maps each instantiated cup button to the Cup it shows. DrawCups adds an entry and DeleteCup
    /// drops it.
    /// </summary>
    private IDictionary<GameObject, Cup> _buttonsIndex;

    private void Awake()
    {
        GameManager.Instance.LoadSettings();
        _buttonsIndex = new Dictionary<GameObject, Cup>();
        _hubNavigation = GetComponent<HubNavigation>();
    }

    private void Start()
    {
        _buttonSelected = null;
        // Settings are loaded again here, so the cup data is fresh just before the grid is built.
        GameManager.Instance.LoadSettings();
        DrawCups();
    }

    private void DrawCups()
    {
        var addedCups = 0;
        foreach (Cup cup in GameManager.Instance.Cups)
        {
            // Cups missing any piece get no button, because the merged sprite needs all three.
            if (cup.Bottom == null || cup.Middle == null || cup.Top == null) continue;
            if (!cup.cupsSaved.saved && cup == null)
            {
                continue;
            }

            var cupButton = Instantiate(_buttonMold, _gridListContent.transform);
            // The button image is one sprite merged from the bottom, middle and top sprites,
            // passed in that order.
            cupButton.GetComponent<Image>().sprite = SpriteMerger.Merge(cup.Bottom.Sprite, cup.Middle.Sprite, cup.Top.Sprite);
            // The lambda captures this iteration's cupButton, so each click selects its own
            // button.
            cupButton.onClick.AddListener(() => { UpdateSelectedButton(cupButton.gameObject); });
            _buttonsIndex.Add(cupButton.gameObject, cup);
            addedCups++;
        }

        // The add button appears only while fewer than 20 cups are drawn. For example, with 20
        // complete cups there is no button here that opens the customization scene.
        if (addedCups < 20)
        {
            var cupButton = Instantiate(_buttonAddMold, _gridListContent.transform);
            cupButton.onClick.AddListener(() => { _hubNavigation.LoadScene("CustomizationMenu"); });
            // When it exists, the add button is the event system's first selected object.
            _eventSystem.firstSelectedGameObject = cupButton.gameObject;
        }
    }
    /// <summary>
    /// Hides the old highlight and shows the new one when the selection changes. Clicking the
    /// selected button again leaves it selected. Remove and Edit become interactable on these
    /// paths, and the select sound plays on each click.
    /// </summary>
    private void UpdateSelectedButton(GameObject newButton)
    {
        if (_buttonSelected != null)
        {
            if (_buttonSelected != newButton)
            {
                _buttonSelected.transform.GetChild(0).gameObject.SetActive(false); 
                _buttonSelected = newButton; 
                _buttonSelected.transform.GetChild(0).gameObject.SetActive(true);
            }
            if (newButton == null)
            {
                _buttonSelected.transform.GetChild(0).gameObject.SetActive(false);
                _buttonSelected = null;
            }

            _buttonRemove.interactable = true;
            _buttonEdit.interactable = true;
        }
        else
        {
            _buttonRemove.interactable = true;
            _buttonEdit.interactable = true;

            _buttonSelected = newButton;
            _buttonSelected.transform.GetChild(0).gameObject.SetActive(true);
        }
        AudioManager.instance.PlayOneShot(selectSound, this.transform.position);

    }

    /// <summary>
    /// Stores the cup's index in the manager's list plus the cup itself; requires a selected
    /// button, otherwise the dictionary lookup throws.
    /// </summary>
    public void EditCup()
    {
        // Cups that are not drawn have no button, so the index is looked up in Cups itself.
        GameManager.Instance.CupToEdit =
            (GameManager.Instance.Cups.IndexOf(_buttonsIndex[_buttonSelected]), _buttonsIndex[_buttonSelected]);
    }

    /// <summary>
    /// Requires a selected button; empties the cup's slot and saves, removes the cup from the
    /// manager's list, drops its mapping and destroys the button. Nothing is selected afterwards.
    /// </summary>
    public void DeleteCup()
    {
        _buttonsIndex[_buttonSelected].cupsSaved = default;
        GameManager.Instance.SaveSettings();
        GameManager.Instance.Cups.Remove(_buttonsIndex[_buttonSelected]);
        _buttonsIndex.Remove(_buttonSelected);
        Destroy(_buttonSelected);
        _buttonSelected = null;
        _buttonRemove.interactable = false;
        _buttonEdit.interactable = false;

        AudioManager.instance.PlayOneShot(deleteSound, this.transform.position);
    }
}
