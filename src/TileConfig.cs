/*
 * Builds a lookup from tile type to sprite data out of the serialized list on Awake, then returns
 * a random sprite for a type from the list that matches the style given to Setup. Awake must run
 * before Data or GetSprite are used.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TileConfig : MonoBehaviour
{
    [SerializeField]
    private TileConfigData[] tiles;
    private IDictionary<TileType, TileConfigData> dict;

    public TileStyle TileStyle { get; private set; }

    public IDictionary<TileType, TileConfigData> Data => dict;

    private void Awake()
    {
        dict = new Dictionary<TileType, TileConfigData>();
        foreach (var d in tiles)
        {
            // If two entries share a type, the later one in the array replaces the earlier.
            dict[d.type] = d;
        }
    }

    public void Setup(TileStyle tS)
    {
        TileStyle = tS;
    }

    public Sprite GetSprite(TileType tiletype)
    {
        int index;
        // Fallback used when the style is neither of the two cases below.
        Sprite sprite = dict[tiletype].spriteForest[0];

        switch(TileStyle)
        {
            case TileStyle.Forest:
                // Random.Range with ints excludes the upper bound, so a list of 3 sprites gives
                // index 0, 1 or 2.
                index = UnityEngine.Random.Range(0, dict[tiletype].spriteForest.Count);
                sprite = dict[tiletype].spriteForest[index];
                break;

            case TileStyle.Museum:
                index = UnityEngine.Random.Range(0, dict[tiletype].spriteMuseum.Count);
                sprite = dict[tiletype].spriteMuseum[index];
                break;
        }

        return sprite;
    }
}

[Serializable]
public class TileConfigData
{
    public TileType type;
    public List<Sprite> spriteForest;
    public List<Sprite> spriteMuseum;
}
