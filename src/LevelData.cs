/*
 * Level asset whose inspector-set fields describe the grid, the start and goal, tile reserves,
 * stars and obstacles. Only levelInfo, the obtained stars and the completion flag, goes to and
 * comes from saves.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New Level", menuName = "Custom/Level Data")]
public class LevelData : ScriptableObject, ISaveable
{
    [field: SerializeField] public TileStyle TileStyle { get; private set; }
    
    [SerializeField] public float ViewScaleFactor = 1f;
    [field: SerializeField] public int GridRows { get; private set; }

    [field: SerializeField] public int GridColumns { get; private set; }

    [field: SerializeField] public int StartRow { get; private set; }
    
    [field: SerializeField] public Orientation StartOrientation { get; private set; }

    [field: SerializeField] public int GoalRow { get; private set; }
    
    [field: SerializeField] public Orientation GoalOrientation { get; private set; }
    
    [field: SerializeField] public TileReserveData[] TileReserves { get; private set; }
    [field: SerializeField] public Vector2Int[] Stars { get; private set; }
    [field: SerializeField] public Vector2Int[] Obstacles { get; private set; }
    [field: SerializeField] public LevelPieceDistribution LevelPiece { get; private set; }

    public enum LevelPieceDistribution
    {
        /// <summary>
        /// The six orderings of the letters t, m and b.
        /// </summary>
        tmb, tbm, btm, bmt, mtb, mbt
    }

    public struct LevelInfo
    {
        public ushort obtainedStars;
        public bool completed;
    }

    public LevelInfo levelInfo;
    
    public string dataTag => ToString();
    public void Load(string data) => levelInfo = JsonUtility.FromJson<LevelInfo>(data);
    /// <summary>
    /// Save output is one JSON object keyed by dataTag, with levelInfo's JSON as its value.
    /// </summary>
    public string Save() => (@"{""" + dataTag + @""":") + JsonUtility.ToJson(levelInfo) + "}";
}
