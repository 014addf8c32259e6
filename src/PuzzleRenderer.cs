/*
 * Builds the visual side of a puzzle. It chooses the background for the tile style, prepares the
 * tile configuration, and hands both to the grid and tile selector renderers. It turns button,
 * selection and fallback-drop callbacks into its own events. It also keeps at most one tile
 * preview alive at a time.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PuzzleRenderer : MonoBehaviour
{
    [SerializeField] private GridRenderer grid;
    [SerializeField] private TileSelectorRenderer tileSelector;
    [SerializeField] private Button levelSelectButton;
    [SerializeField] private TileRenderer tilePreviewPrefab;
    [SerializeField] private DropHandler dropFallbackHandler;
    
    [SerializeField] private Sprite forestBg; 
    [SerializeField] private Sprite museumBg; 

    public GridRenderer Grid => grid;
    public TileSelectorRenderer TileSelector => tileSelector;

    public event Action LevelSelectClicked;
    public event Action<Vector3> LevelSelectSelected;
    public event Action DropFallbackCaught;

    private TileConfig tileConfig;
    private TileRenderer preview;
    private Image background;

    public void Setup(Puzzle puzzle, float viewScaleFactor)
    {
        background = GetComponent<Image>();
        // Styles other than Forest and Museum keep whatever sprite the Image already has.
        switch (puzzle.TileStyle)
        {
            case TileStyle.Forest:
                background.sprite = forestBg;
                break;
            case TileStyle.Museum:
                background.sprite = museumBg;
                break;
        }
        
        // TileConfig is set up before the grid and selector because both receive it.
        tileConfig = GetComponent<TileConfig>();
        tileConfig.Setup(puzzle.TileStyle);
        
        grid.Setup(puzzle, viewScaleFactor, tileConfig);
        tileSelector.Setup(puzzle, tileConfig);
        
        levelSelectButton.onClick.AddListener(() => { LevelSelectClicked?.Invoke(); });
        levelSelectButton.GetComponent<SelectNotifier>().selected += () => { LevelSelectSelected?.Invoke(levelSelectButton.transform.position); };

        dropFallbackHandler.drop += () => { DropFallbackCaught?.Invoke(); };
    }

    public GameObject CreatePreview(TileType tile)
    {
        // An earlier preview is destroyed even if a controller still holds a reference to its
        // GameObject.
        if (preview != null)
        {
            Destroy(preview.gameObject);
        }

        preview = Instantiate(tilePreviewPrefab);
        preview.Draw(tileConfig.GetSprite(tile), tileConfig.TileStyle);
        return preview.gameObject;
    }
}
