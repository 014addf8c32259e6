/*
 * Piece asset with a display name and a sprite, whose only saved state is whether it is unlocked.
 * Unlocked reads and writes that saved struct directly. Save wraps the struct's JSON in an object
 * keyed by dataTag.
 */
using System;
using UnityEngine;
using UnityEngine.Serialization;

[Serializable]
[CreateAssetMenu(fileName = "Piece", menuName = "Piece", order = 1)]
public class Piece : ScriptableObject, ISaveable
{
    public string Name;
    public Sprite Sprite;

    [SerializeField] public SaveData saveData;

    [Serializable]
    public struct SaveData
    {
        public bool unlocked;
    }
    
    
    public bool Unlocked
    {
        get => saveData.unlocked;
        set => saveData.unlocked = value;
    }

    public string dataTag => ToString();
    public void Load(string data) => saveData = JsonUtility.FromJson<SaveData>(data);
    public string Save() => (@"{""" + dataTag + @""":") + JsonUtility.ToJson(saveData) + "}";
}
