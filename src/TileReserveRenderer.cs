/*
 * Shows one reserve slot with a tile sprite, a letter label, the remaining amount and a selection
 * cursor, and defines a serializable type-and-amount pair. Awake gives the slot its own copy of
 * the image material, which the image and background share, so the Amount setter changes
 * saturation on this slot alone. OnDestroy frees that copy.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public struct TileReserveData
{
    [field: SerializeField]
    public TileType Type { get; private set; }

    [field: SerializeField]
    public int Amount { get; private set; }
}

public class TileReserveRenderer : MonoBehaviour
{
    [SerializeField]
    private Image image;
    [SerializeField]
    private Image background;
    [SerializeField]
    private Sprite bkg2;

    [SerializeField]
    private TMP_Text idText;
    [SerializeField]
    private TMP_Text amountText;

    [SerializeField]
    private Image cursor;

    private Material greyscaleMaterial;

    public string IdText
    {
        set
        {
            idText.text = value;
        }
    }

    public Sprite Sprite
    {
        set
        {
            image.sprite = value;
        }
    }

    public int Amount
    {
        set
        {
            amountText.text = value.ToString();
            // Zero or negative amounts set saturation to 0 and any positive amount sets it to 1;
            // at zero the image also stops being a raycast target, so pointer events no longer hit
            // it.
            greyscaleMaterial.SetFloat("_Saturation", value <= 0 ? 0 : 1.0f);
            image.raycastTarget = value > 0;
        }
    }

    /// <summary>
    /// Unlike the Amount setter, this only writes the amount text and leaves saturation and
    /// raycasting unchanged.
    /// </summary>
    public void Draw(Sprite sprite, string amount, TileStyle style)
    {
        image.sprite = sprite;

        switch (style)
        {
            case TileStyle.Forest:
                background.color = Color.white;
                break;
            case TileStyle.Museum:
                background.sprite = bkg2;
                background.color = Color.white;
                break;
        }

        amountText.text = amount;
    }

    public void Select()
    {
        cursor.enabled = true;

    }

    public void Deselect()
    {
        cursor.enabled = false;
    }

    private void Awake()
    {
        // Copying keeps the saturation change from reaching other objects that use the original
        // material; this must run before Amount is set.
        greyscaleMaterial = new Material(image.material);
        image.material = greyscaleMaterial;
        background.material = greyscaleMaterial;
    }

    private void OnDestroy()
    {
        // Materials created with new are not released along with the GameObject, so the copy is
        // destroyed here.
        Destroy(greyscaleMaterial);
    }
}
