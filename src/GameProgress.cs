/// <summary>
/// Holds one bool flag per level; the array is created only once, while still null.
/// </summary>
public static class GameProgress
{
	private static bool[] levels;
	public static bool[] Levels => levels;

	public static void InitLevels(int levelNumber)
	{
		if (levels == null)
		{
			levels = new bool[levelNumber];
		}
	}
}
