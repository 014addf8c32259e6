/*
 * Cup asset holding three chosen pieces in a serializable struct, which is the unit that goes to
 * and comes from save data. The Top, Middle and Bottom properties read and write straight through
 * to that struct.
 */
using System;
using UnityEngine;

[Serializable]
[CreateAssetMenu(fileName = "Cup", menuName = "Cup", order = 2)]
public class Cup : ScriptableObject, ISaveable
{
    [SerializeField] public CupsSaved cupsSaved;

    public Piece Top
    {
        get => cupsSaved.Top;
        set => cupsSaved.Top = value;
    }

    public Piece Middle
    {
        get => cupsSaved.Middle;
        set => cupsSaved.Middle = value;
    }

    public Piece Bottom
    {
        get => cupsSaved.Bottom;
        set => cupsSaved.Bottom = value;
    }



    [Serializable]
    public struct CupsSaved
    {
        public Piece Top;
        public Piece Middle;
        public Piece Bottom;
        public bool saved;
    }

    public string dataTag => ToString();
    public void Load(string data) => cupsSaved = JsonUtility.FromJson<CupsSaved>(data);
    /// <summary>
    /// Produces one JSON object whose only key is dataTag and whose value is the struct's JSON, in
    /// the form {"tag":{...}}.
    /// </summary>
    public string Save() => (@"{""" + dataTag + @""":") + JsonUtility.ToJson(cupsSaved) + "}";
}
