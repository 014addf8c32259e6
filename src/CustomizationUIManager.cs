/*
 * Drives a cup-customization screen with three scrolling columns of top, middle and bottom pieces
 * taken from GameManager's piece lists. Awake loads settings and fills each column with one image
 * per piece in list order, so a column's page index is also the piece index. Start switches to
 * edit mode when GameManager.CupToEdit carries a cup, and scrolls each column to that cup's
 * pieces. Every page change reruns the unlock check, which controls the save button. SaveCup
 * either overwrites the edited cup or adds a new one, then calls SaveSettings, and leaving the
 * screen clears CupToEdit first.
 */
using FMOD.Studio;
using FMODUnity;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using Random = UnityEngine.Random;

public class CustomizationUIManager : MonoBehaviour
{
    #region SerializeFileds
    [SerializeField] private EventReference gameSelectionSound;
    [SerializeField] private EventReference changePotPieceSound;
    [SerializeField] private EventReference savePotSound;

    [SerializeField] private HorizontalScrollSnap _topPieces;
    [SerializeField] private HorizontalScrollSnap _middlePieces;
    [SerializeField] private HorizontalScrollSnap _bottomPieces;

    [SerializeField] private GameObject _contentTop;
    [SerializeField] private GameObject _contentMiddle;
    [SerializeField] private GameObject _contentBottom;
    [SerializeField] private GameObject _imageMold;

    [SerializeField] private GameObject _imageTopLock;
    [SerializeField] private GameObject _imageMiddleLock;
    [SerializeField] private GameObject _imageBottomLock;
    [SerializeField] private Button _saveButtton;
    #endregion

    /// <summary>
    /// True only while an existing cup is being changed. SaveCup clears it after one save, so later
    /// saves add new cups.
    /// </summary>
    private bool _isEdit;
    /// <summary>
    /// Passed to AddCustomizedCup: false for the first new cup saved from this screen, true for
    /// every later one.
    /// </summary>
    private bool _firstSave;
    private HubNavigation _hubNavigation;
    

    void Awake()
    {
        _firstSave = false;
        _hubNavigation = GetComponent<HubNavigation>();
        // Settings are loaded before InstantiateImages and, later, CheckUnlockedPiece read the
        // piece lists.
        GameManager.Instance.LoadSettings();
        InstantiateImages();
    }

    void Start()
    {
        _firstSave = false;

        // A non-null second element of CupToEdit marks edit mode. GoToGallery, GoToMainMenu and an
        // edit-mode save reset it to (null, null).
        if (GameManager.Instance.CupToEdit.Item2 != null)
        {
            _isEdit = true;
            SetPiecesToEdit();
        }
        
        // Runs after SetPiecesToEdit so the check uses the pages that were just selected.
        CheckUnlockedPiece();

        print(_topPieces.CurrentPage);
    }


    /// <summary>
    /// Instantiates the piece images used on the customization menu
    /// </summary>
    private void InstantiateImages()
    {
        List<GameObject> list = new List<GameObject>();

        // Children are added in list order, so page i of each scroll snap shows piece i of the
        // matching list. CheckUnlockedPiece and SaveCup rely on this.
        foreach (var piece in GameManager.Instance.TopPiece)
        {
            GameObject temp = Instantiate(_imageMold, _contentTop.transform);
            temp.GetComponent<Image>().sprite = piece.Sprite;


            list.Add(temp);
        }
        list.Clear();


        foreach (var piece in GameManager.Instance.MiddlePiece)
        {
            GameObject temp = Instantiate(_imageMold, _contentMiddle.transform);
            temp.GetComponent<Image>().sprite = piece.Sprite;


            list.Add(temp);
        }
        list.Clear();


        foreach (var piece in GameManager.Instance.BottomPiece)
        {
            GameObject temp = Instantiate(_imageMold, _contentBottom.transform);
            temp.GetComponent<Image>().sprite = piece.Sprite;


            list.Add(temp);
        }
    }

    /// <summary>
    /// This method checks if the pots are unlocked to let the user saves the pot or not
    /// </summary>
    private void CheckUnlockedPiece()
    {
        // The save button is enabled only when the pieces on all three current pages are unlocked.
        // A single locked piece disables it.
        if (GameManager.Instance.TopPiece[_topPieces.CurrentPage].Unlocked &&
            GameManager.Instance.MiddlePiece[_middlePieces.CurrentPage].Unlocked &&
            GameManager.Instance.BottomPiece[_bottomPieces.CurrentPage].Unlocked)
        {
            _saveButtton.interactable = true;
        }
        else
        {
            _saveButtton.interactable = false;
        }

        // A locked piece shows its lock overlay and has its image tinted black. An unlocked piece
        // gets white, which leaves the sprite's own colours unchanged.
        if (GameManager.Instance.TopPiece[_topPieces.CurrentPage].Unlocked == false)
        {
            _imageTopLock.SetActive(true);
            _topPieces.ChildObjects[_topPieces.CurrentPage].GetComponent<Image>().color = Color.black;
        }
        else
        {
            _imageTopLock.SetActive(false);
            _topPieces.ChildObjects[_topPieces.CurrentPage].GetComponent<Image>().color = Color.white;
        }

        if (GameManager.Instance.MiddlePiece[_middlePieces.CurrentPage].Unlocked == false)
        {
            _imageMiddleLock.SetActive(true);
            _middlePieces.ChildObjects[_middlePieces.CurrentPage].GetComponent<Image>().color = Color.black;
        }
        else
        {
            _imageMiddleLock.SetActive(false);
            _middlePieces.ChildObjects[_middlePieces.CurrentPage].GetComponent<Image>().color = Color.white;
        }

        if (GameManager.Instance.BottomPiece[_bottomPieces.CurrentPage].Unlocked == false)
        {
            _bottomPieces.ChildObjects[_bottomPieces.CurrentPage].GetComponent<Image>().color = Color.black;
            _imageBottomLock.SetActive(true);
        }
        else
        {
            _bottomPieces.ChildObjects[_bottomPieces.CurrentPage].GetComponent<Image>().color = Color.white;
            _imageBottomLock.SetActive(false);
        }
    }

    /// <summary>
    /// This method sets the pieces of the cup being edited on the customization menu
    /// </summary>
    private void SetPiecesToEdit()
    {
        // Each column is scanned for the piece equal to the edited cup's piece, and on a match
        // both StartingScreen and the shown screen are set to that index. If nothing matches, the
        // column stays where it was. If several pieces match, the last one wins.
        for (int i = 0; i < GameManager.Instance.TopPiece.Count; i++)
        {
            if (GameManager.Instance.CupToEdit.Item2.Top == GameManager.Instance.TopPiece[i])
            {
                _topPieces.StartingScreen = i;
                _topPieces.GoToScreen(i, false);
            }
        }

        for (int i = 0; i < GameManager.Instance.MiddlePiece.Count; i++)
        {
            if (GameManager.Instance.CupToEdit.Item2.Middle == GameManager.Instance.MiddlePiece[i])
            {
                _middlePieces.StartingScreen = i;
                _middlePieces.GoToScreen(i, false);
            }
        }

        for (int i = 0; i < GameManager.Instance.BottomPiece.Count; i++)
        {
            if (GameManager.Instance.CupToEdit.Item2.Bottom == GameManager.Instance.BottomPiece[i])
            {
                _bottomPieces.StartingScreen = i;
                _bottomPieces.GoToScreen(i, false);
            }
        }
    }

    /// <summary>
    /// This method passes to the next pot
    /// </summary>
    public void MoveNextScreen(HorizontalScrollSnap positionOfThePiece)
    {
        AudioManager.instance.PlayOneShot(changePotPieceSound, transform.position);
        // Wraps around. From the last page, for example page 3 of 4 where CurrentPage equals
        // ChildObjects.Length - 1, it jumps to page 0 instead of advancing.
        if (positionOfThePiece.CurrentPage >= positionOfThePiece.ChildObjects.Length - 1)
        {
            positionOfThePiece.ChangePage(0);
        }
        else
        {
            positionOfThePiece.NextScreen();
        }

        // Rechecked after every move because the save button and lock overlays depend on the piece
        // now shown.
        CheckUnlockedPiece();
    }

    /// <summary>
    /// This method goes to the previous pot
    /// </summary>
    public void MovePrevScreen(HorizontalScrollSnap positionOfThePiece)
    {
        AudioManager.instance.PlayOneShot(changePotPieceSound, transform.position);
        // Wraps the other way: from page 0 it jumps to the last page, for example page 3 when
        // there are 4 pieces.
        if (positionOfThePiece.CurrentPage <= 0)
        {
            positionOfThePiece.ChangePage(positionOfThePiece.ChildObjects.Length - 1);
        }
        else
        {
            positionOfThePiece.PreviousScreen();
        }

        CheckUnlockedPiece();
    }

    /// <summary>
    /// This method goes to the gallery to see all the pots created
    /// </summary>
    public void GoToGallery(string sceneName)
    {
        // Clearing CupToEdit before loading means the next visit to this screen starts in create
        // mode, because Start checks Item2.
        GameManager.Instance.CupToEdit = (null, null);
        _hubNavigation.LoadScene(sceneName);
        AudioManager.instance.PlayOneShot(gameSelectionSound, transform.position);
    }

    /// <summary>
    /// This method goes to the main menu
    /// </summary>
    public void GoToMainMenu(string sceneName)
    {
        // Same reset as GoToGallery, so returning here later does not reopen the old cup for
        // editing.
        GameManager.Instance.CupToEdit = (null, null);
        _hubNavigation.LoadScene(sceneName);
        AudioManager.instance.PlayOneShot(gameSelectionSound, transform.position);
    }

    /// <summary>
    /// This method saves the cup created
    /// </summary>
    public void SaveCup()
    {
        // Edit mode writes the selected pieces into the existing cup at index CupToEdit.Item1
        // instead of adding one. CupToEdit and _isEdit are then reset, so any further save from
        // this screen adds a new cup.
        if (_isEdit)
        {
            GameManager.Instance.Cups[(int)GameManager.Instance.CupToEdit.Item1].Top = GameManager.Instance.TopPiece[_topPieces.CurrentPage];
            GameManager.Instance.Cups[(int)GameManager.Instance.CupToEdit.Item1].Middle = GameManager.Instance.MiddlePiece[_middlePieces.CurrentPage];
            GameManager.Instance.Cups[(int)GameManager.Instance.CupToEdit.Item1].Bottom = GameManager.Instance.BottomPiece[_bottomPieces.CurrentPage];

            GameManager.Instance.CupToEdit = (null, null);
            _isEdit = false;
            AudioManager.instance.PlayOneShot(savePotSound, transform.position);
        }
        else
        {
            GameManager.Instance.AddCustomizedCup(GameManager.Instance.TopPiece[_topPieces.CurrentPage], GameManager.Instance.MiddlePiece[_middlePieces.CurrentPage], GameManager.Instance.BottomPiece[_bottomPieces.CurrentPage], _firstSave);
            // Set after the call, so only the first new cup saved here receives false.
            _firstSave = true;
            AudioManager.instance.PlayOneShot(savePotSound, transform.position);
        }

        // Runs in both branches, after the cup data has changed.
        GameManager.Instance.SaveSettings();
    }
}
