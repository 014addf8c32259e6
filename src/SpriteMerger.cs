/*
 * Stacks sprites vertically into one new sprite by copying each source texture pixel by pixel,
 * with the first sprite at the bottom.
 */
using UnityEngine;

public class SpriteMerger
{
    public static Sprite Merge(params Sprite[] spritesToMerge)
    {
        // The size comes only from the first texture: width w and height h times the count, so
        // three 64×64 textures give 64×192. At least one sprite is required.
        Texture2D tex = new Texture2D(spritesToMerge[0].texture.width, spritesToMerge[0].texture.height * spritesToMerge.Length);
        int y = 0;

        int length = spritesToMerge.Length;
        for (int i = 0; i < length; i++)
        {
            for (int sy = 0; sy < spritesToMerge[0].texture.height; sy++)
            {
                for (int sx = 0; sx < spritesToMerge[0].texture.width; sx++)
                {
                    // y carries on across sprites, so sprite i fills rows i*h through i*h+h-1.
                    tex.SetPixel(sx, y, spritesToMerge[i].texture.GetPixel(sx, sy));
                }
                y++;
            }
        }
        tex.Apply();
        return Sprite.Create(tex, new Rect(0, 0, spritesToMerge[0].texture.width, spritesToMerge[0].texture.height * length), Vector2.zero);
    }
}
