/*
 * Draws one board tile in the UI, with the tile sprite, a style-dependent background, alpha fading
 * of the tile image and a cursor shown on selection. Each call writes directly to the serialized
 * Image references.
 */
using UnityEngine;
using UnityEngine.UI;

public class TileRenderer : MonoBehaviour
{
    [SerializeField]
    private float fadeAlpha = .5f;

    [SerializeField]
    private Image image;
    [SerializeField]
    private Image background;
    [SerializeField]
    private Sprite bkg2;
    [SerializeField]
    private Image cursor;

    public void Draw(Sprite sprite, TileStyle style)
    {
        image.sprite = sprite;

        DrawNoSprite(style);
    }

    public void DrawNoSprite(TileStyle style)
    {
        // Forest keeps whatever background sprite is already assigned and only resets its tint,
        // while Museum also swaps in bkg2.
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
    }

    public void Fade(bool state)
    {
        Color c = image.color;
        // Only alpha changes, so a faded tile keeps its tint; with the default 0.5 it draws at
        // half opacity.
        c.a = state ? fadeAlpha : 1;
        image.color = c;
    }

    public void Select()
    {
        cursor.enabled = true;
    }

    public void Deselect()
    {
        cursor.enabled = false;
    }
}
