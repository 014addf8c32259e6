/*
 * Builds the tile picker for a puzzle, with one reserve slot per entry in the puzzle's reserves,
 * labelled A, B, C in enumeration order, followed by a remove button styled for the current tile
 * style. Clicks, selections and drags on these children are forwarded as this class's events,
 * carrying the tile type or a position. Setup must run first, because SetReserve and JumpTo read
 * the collections it fills.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class TileSelectorRenderer : MonoBehaviour
{
    [SerializeField]
    private TileReserveRenderer tileReservePrefab;
    [SerializeField]
    private Button removeButtonPrefab;

    [SerializeField]
    private Sprite removeImgForest;
    [SerializeField]
    private Sprite removeImgMuseum;

    public event Action<TileType> TileReserveClicked;
    public event Action<Vector3> TileReserveSelected;
    public event Action<TileType> TileReserveBeginDrag;
    public event Action<Vector3> TileReserveDragged;
    public event Action TileReserveEndDrag;
    public event Action RemoveClicked;

    private Puzzle puzzle;
    private IDictionary<TileType, TileReserveRenderer> reserveRenderers;
    private IList<TileType> keyOrder;
    private TileConfig tileConfig;

    public void SetReserve(TileType type, int amount)
    {
        // Throws KeyNotFoundException for a type that had no reserve when Setup ran.
        reserveRenderers[type].Amount = amount;
    }

    public void JumpTo()
    {
        // keyOrder[0] is the first slot created, so the UI selection moves to that slot's button.
        var key = reserveRenderers[keyOrder[0]].GetComponentInChildren<Button>();
        EventSystem.current.SetSelectedGameObject(key.gameObject);
    }

    public void Setup(Puzzle puzzle, TileConfig tileConfig)
    {
        this.puzzle = puzzle;
        this.tileConfig = tileConfig;

        // Reserve slots are instantiated before the remove button, so the button ends up as the
        // last child of this transform.
        CreateSelector();

        Button removeButton = Instantiate(removeButtonPrefab, transform);
        switch (tileConfig.TileStyle)
        {
            case TileStyle.Forest:
                removeButton.image.sprite = removeImgForest;
                break;
            case TileStyle.Museum:
                removeButton.image.sprite = removeImgMuseum;
                break;
            // Any other style falls back to the forest sprite.
            default:
                removeButton.image.sprite = removeImgForest;
                break;
        }
        removeButton.onClick.AddListener(() => RemoveClicked?.Invoke());
        // Selecting the remove button reports its position through the same event the reserve
        // slots use.
        removeButton.GetComponent<SelectNotifier>().selected += () => TileReserveSelected?.Invoke(removeButton.transform.position);
    }

    private void CreateSelector()
    {
        reserveRenderers = new Dictionary<TileType, TileReserveRenderer>();
        keyOrder = new List<TileType>();
        // Incremented after each use, so the first slot gets A and the second gets B.
        char letter = 'A';

        foreach (var pair in puzzle.Reserves)
        {
            TileReserveRenderer trr = Instantiate(tileReservePrefab, transform);

            //setup button
            Button button = trr.GetComponentInChildren<Button>();
            TileType buttonType = pair.Key;
            // Records creation order, which JumpTo relies on.
            keyOrder.Add(buttonType);
            // Each loop iteration has its own pair and trr, so every lambda reports its own slot's
            // type and position.
            button.onClick.AddListener(() => TileReserveClicked?.Invoke(pair.Key));
            trr.GetComponentInChildren<SelectNotifier>().selected += () => TileReserveSelected?.Invoke(trr.transform.position);

            //setup drag
            DragHandler dh = trr.GetComponentInChildren<DragHandler>();
            dh.beginDrag += () => TileReserveBeginDrag?.Invoke(pair.Key);
            // Dragging reports the mouse screen position, while selection reports the slot's
            // transform position.
            dh.drag += () => TileReserveDragged?.Invoke(Input.mousePosition);
            dh.endDrag += () => TileReserveEndDrag?.Invoke();

            //setup renderer
            TileReserve reserve = puzzle.Reserves[pair.Key];
            // Shows the starting amount as text only; saturation and raycasting change only once
            // SetReserve calls the Amount setter.
            trr.Draw(tileConfig.GetSprite(reserve.Type), reserve.Amount.ToString(), tileConfig.TileStyle);
            trr.IdText = (letter++).ToString();

            reserveRenderers[pair.Key] = trr;
        }
    }

    private void OnDestroy()
    {
        // Drops the subscribers of these three events when the selector is destroyed.
        TileReserveClicked = null;
        TileReserveSelected = null;
        RemoveClicked = null;
    }
}
