/*
 * Runs the puzzle scene flow. Awake loads settings and, on first use, fills GameProgress.Levels
 * from each level's saved completion, and Start then opens the level select screen. Picking a
 * level swaps in a new puzzle instance. Completing it opens the next level, shows a completion
 * overlay, records stars, unlocks random pieces per star and saves. From there the player moves to
 * the next level or back to level select, and level select can leave for the Hub scene. The
 * puzzle, select screen, overlay and lastLevel fields are shared by these steps.
 */
using System.Collections.Generic;
using FMODUnity;
using UnityEngine;

public class PuzzleController : MonoBehaviour
{
    [SerializeField] private EventReference puzzleSelectSound;
    [SerializeField] private EventReference toHubSound;
    [SerializeField] private EventReference levelCompleteSound;
    [SerializeField] private PuzzleLevelController puzzleLevelPrefab;
    [SerializeField] private LevelSelectScreen levelSelectScreenPrefab;
    [SerializeField] private LevelCompleteScreen levelCompleteScreenPrefab;
    [SerializeField] private Transform gameCanvas;
    [SerializeField] private Transform overlayCanvas;

    /// <summary>
    /// Current puzzle instance; LoadLevel replaces it and HandleLevelSelectReturn destroys it.
    /// </summary>
    private PuzzleLevelController puzzle;
    private LevelSelectScreen levelSelectScreen;
    private bool[] unlockedLevels;
    /// <summary>
    /// Index passed to the latest LoadLevel; HandleNextLevel adds one to it because onNextLevel
    /// carries no level index.
    /// </summary>
    private int lastLevel;

    /// <summary>
    /// Completion overlay from the latest HandleLevelComplete; LoadLevel and
    /// HandleLevelSelectReturn destroy it.
    /// </summary>
    private LevelCompleteScreen levelCompleteScreen;

    private void Awake()
    {
        // Runs before the unlock table below, which reads levelInfo.completed from the same
        // GameManager.
        ScriptableSingletonObject<GameManager>.Instance.LoadSettings();
        
        // Built only while GameProgress.Levels is null; an array that is already present is kept
        // as it is, unlocks included.
        if (GameProgress.Levels == null)
        {
            GameProgress.InitLevels(ScriptableSingletonObject<GameManager>.Instance.Levels.Length);
            // Walks the levels in pairs: level i opens when level i-1 is completed and level i+1
            // when level i is, then i skips ahead. Level 0 is forced open after the loop. With 5
            // levels: 1,2 from levels 0,1, then 3,4 from levels 2,3.
            for (int i = 1; i < ScriptableSingletonObject<GameManager>.Instance.Levels.Length; i++)
            {
                GameProgress.Levels[i] = ScriptableSingletonObject<GameManager>.Instance.Levels[i - 1].levelInfo.completed;
                if (i + 1 != ScriptableSingletonObject<GameManager>.Instance.Levels.Length)
                {
                    GameProgress.Levels[i+1] = ScriptableSingletonObject<GameManager>.Instance.Levels[i].levelInfo.completed;
                    i++;
                }
            }

            GameProgress.Levels[0] = true;
        }
    }

    private void Start()
    {
        OpenLevelSelect();
    }

    private void Update()
    {
        // Sets every entry of GameProgress.Levels only; levelInfo.completed and the stars in the
        // level data stay unchanged.
        if (Input.GetButtonDown("DEBUG Unlock All Levels"))
        {
            for (int i = 0; i < GameProgress.Levels.Length; i++)
            {
                GameProgress.Levels[i] = true;
            }
        }
    }

    private void LoadLevel(int level)
    {
        // Any puzzle, select screen or completion overlay still alive is removed first, so only
        // the new puzzle remains; the null checks cover screens not yet created.
        if (puzzle != null)
        { 
            Destroy(puzzle.gameObject);
        }
        if (levelSelectScreen != null)
        { 
            Destroy(levelSelectScreen.gameObject);
        }
        if (levelCompleteScreen != null)
        { 
            Destroy(levelCompleteScreen.gameObject);
        }

        puzzle = Instantiate(puzzleLevelPrefab);
        // level must be a valid index into GameManager Levels; Level is assigned before Setup, and
        // both come before the handlers are attached.
        puzzle.Level = ScriptableSingletonObject<GameManager>.Instance.Levels[level];
        puzzle.Setup();

        // The lambda captures level, so completion reports the index this puzzle was loaded with.
        puzzle.LevelComplete += (stars) => HandleLevelComplete(level, stars);
        puzzle.LevelSelectClicked += HandleLevelSelectReturn;
        lastLevel = level;
        AudioManager.instance.PlayOneShot(puzzleSelectSound, transform.position);
    }

    private void OpenLevelSelect()
    {
        if(levelSelectScreen != null)
        {
            Destroy(levelSelectScreen.gameObject);
        }
        // Parented under gameCanvas; the select screen passes the chosen level index straight to
        // LoadLevel.
        levelSelectScreen = Instantiate(levelSelectScreenPrefab, gameCanvas);
        levelSelectScreen.Levels = ScriptableSingletonObject<GameManager>.Instance.Levels;
        levelSelectScreen.onLevelSelect += LoadLevel;
        levelSelectScreen.onHubReturn += LoadHub;
    }

    private void HandleLevelComplete(int level, int stars)
    {
        AudioManager.instance.PlayOneShot(levelCompleteSound, transform.position);


        // The next level is opened in GameProgress only when one exists; after the last level
        // nothing is unlocked and NextButtonActive is set false.
        if (level + 1 < ScriptableSingletonObject<GameManager>.Instance.Levels.Length)
        {
            GameProgress.Levels[level + 1] = true;
        }

        // The overlay goes under overlayCanvas, and the puzzle stays in place behind it until the
        // player picks next or return.
        levelCompleteScreen = Instantiate(levelCompleteScreenPrefab, overlayCanvas);
        levelCompleteScreen.Stars = stars;
        levelCompleteScreen.NextButtonActive = level + 1 < ScriptableSingletonObject<GameManager>.Instance.Levels.Length;
        levelCompleteScreen.onNextLevel += HandleNextLevel;
        levelCompleteScreen.onReturn += HandleLevelSelectReturn;
        ScriptableSingletonObject<GameManager>.Instance.Levels[level].levelInfo.obtainedStars = (ushort) stars;
        ScriptableSingletonObject<GameManager>.Instance.Levels[level].levelInfo.completed = true;
        ScriptableSingletonObject<GameManager>.Instance.Levels[level].levelInfo.obtainedStars = (ushort) stars;

        // Each star from stars down to 1 unlocks one piece, and the level's distribution picks
        // which of top, middle and bottom stars 1, 2 and 3 unlock. Example: 2 stars on mtb unlocks
        // top for i=2, then middle for i=1. Zero stars unlocks nothing, and values above 3 match
        // no branch.
        for (int i = stars; i > 0; i--)
        {
            switch (ScriptableSingletonObject<GameManager>.Instance.Levels[level].LevelPiece)
            {
                case LevelData.LevelPieceDistribution.tmb:
                    if (i == 1)
                    {
                        UnlockPieceTop();
                    }
                    else if (i == 2)
                    {
                        UnlockPieceMiddle();
                    }
                    else if (i == 3)
                    {
                        UnlockPieceBottom();
                    }
                    break;
                case LevelData.LevelPieceDistribution.tbm:
                    if (i == 1)
                    {
                        UnlockPieceTop();
                    }
                    else if (i == 2)
                    {
                        UnlockPieceBottom();
                    }
                    else if (i == 3)
                    {
                        UnlockPieceMiddle();
                    }
                    break;
                case LevelData.LevelPieceDistribution.mtb:
                    if (i == 1)
                    {
                        UnlockPieceMiddle();
                    }
                    else if (i == 2)
                    {
                        UnlockPieceTop();
                    }
                    else if (i == 3)
                    {
                        UnlockPieceBottom();
                    }
                    break;
                case LevelData.LevelPieceDistribution.mbt:
                    if (i == 1)
                    {
                        UnlockPieceMiddle();
                    }
                    else if (i == 2)
                    {
                        UnlockPieceBottom();
                    }
                    else if (i == 3)
                    {
                        UnlockPieceTop();
                    }
                    break;
                case LevelData.LevelPieceDistribution.bmt:
                    if (i == 1)
                    {
                        UnlockPieceBottom();
                    }
                    else if (i == 2)
                    {
                        UnlockPieceMiddle();
                    }
                    else if (i == 3)
                    {
                        UnlockPieceTop();
                    }
                    break;
                case LevelData.LevelPieceDistribution.btm:
                    if (i == 1)
                    {
                        UnlockPieceBottom();
                    }
                    else if (i == 2)
                    {
                        UnlockPieceTop();
                    }
                    else if (i == 3)
                    {
                        UnlockPieceMiddle();
                    }
                    break;
            }
        }
        // Saved once, after stars, completion and piece unlocks are all set.
        ScriptableSingletonObject<GameManager>.Instance.SaveSettings();
    }

    private void HandleNextLevel()
    {
        // The guard uses lastLevel, the level just completed; on the last level it does nothing.
        if (lastLevel + 1 < ScriptableSingletonObject<GameManager>.Instance.Levels.Length)
        {
            LoadLevel(lastLevel + 1);
        }
    }

    private void HandleLevelSelectReturn()
    {
        if (levelCompleteScreen != null)
        {
            Destroy(levelCompleteScreen.gameObject);
        }
        Destroy(puzzle.gameObject);
        OpenLevelSelect();
        AudioManager.instance.PlayOneShot(toHubSound, transform.position);
    }

    private void LoadHub()
    {
        // The scene change goes through LoadingManager; the sound starts right after the load
        // request.
        LoadingManager.Instance.LoadScene("Hub");
        AudioManager.instance.PlayOneShot(toHubSound, transform.position);
    }

    private void UnlockPieceTop()
    {
        // Search all top pieces for a locked piece and unlock it
        // If all are unlocked do nothing

        List<Piece> lockedPieces = new List<Piece>();
        
        foreach (Piece piece in ScriptableSingletonObject<GameManager>.Instance.TopPiece)
        {
            if (!piece.Unlocked)
            {
                lockedPieces.Add(piece);
            }
        }

        if (lockedPieces.Count == 0)
        {
            return;
        }

        // Uniform pick over the locked pieces: int Random.Range excludes the max, so 3 locked
        // pieces give index 0, 1 or 2.
        int random = Random.Range(0, lockedPieces.Count);

        // The flag is set on the piece's saveData; HandleLevelComplete calls SaveSettings after
        // all unlocks.
        lockedPieces[random].saveData.unlocked = true;
        
    }

    private void UnlockPieceMiddle()
    {
        // Search all middle pieces for a locked piece and unlock it
        // If all are unlocked do nothing
        
        List<Piece> lockedPieces = new List<Piece>();

        foreach (Piece piece in ScriptableSingletonObject<GameManager>.Instance.MiddlePiece)
        {
            if (!piece.Unlocked)
            {
                lockedPieces.Add(piece);
            }
        }

        if (lockedPieces.Count == 0)
        {
            return;
        }
        
        // Same uniform pick as UnlockPieceTop, over the MiddlePiece collection.
        int random = Random.Range(0, lockedPieces.Count);
        
        lockedPieces[random].saveData.unlocked = true;
    }

    private void UnlockPieceBottom()
    {
        // Search all bottom pieces for a locked piece and unlock it
        // If all are unlocked do nothing

        List<Piece> lockedPieces = new List<Piece>();
        
        foreach (Piece piece in ScriptableSingletonObject<GameManager>.Instance.BottomPiece)
        {
            if (!piece.Unlocked)
            {
                lockedPieces.Add(piece);
            }
        }
        
        if (lockedPieces.Count == 0)
        {
            return;
        }
        
        // Same uniform pick as UnlockPieceTop, over the BottomPiece collection.
        int random = Random.Range(0, lockedPieces.Count);
        
        lockedPieces[random].saveData.unlocked = true;
    }
}
