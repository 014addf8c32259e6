/*
 * Gives level controllers completion and level-select events. Subclasses raise them through the
 * protected helpers, since only this class can invoke its own events.
 */
using System;
using UnityEngine;

public abstract class PuzzleLevelController : MonoBehaviour
{
    public event Action<int> LevelComplete;
    public event Action LevelSelectClicked;
    
    public abstract LevelData Level { set; }
    public abstract void Setup();
    
    protected void OnLevelComplete(int stars)
    {
        LevelComplete?.Invoke(stars);
    }
    
    protected void OnLevelSelectClicked()
    {
        LevelSelectClicked?.Invoke();
    }
}
