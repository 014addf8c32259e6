/*
 * Singleton asset that holds the level list, the three piece lists and the cup slots. Each time
 * settings load, it registers all of them with a new SaveLoadManager. LoadSettings must run before
 * SaveSettings, which uses that manager. Load failures are caught and only logged.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Singletons/GameManager")]
public class GameManager : ScriptableSingletonObject<GameManager>
{
	[SerializeField] private LevelData[] levels;

	[SerializeField] private List<Cup> _customizedCups;
	[SerializeField] private List<Piece> _topPiece;
	[SerializeField] private List<Piece> _middlePiece;
	[SerializeField] private List<Piece> _bottomPiece;

	/// <summary>
	/// Index of the cup slot filled by the last AddCustomizedCup call. It is -1 after a call
	/// without lastSaved that found no free slot.
	/// </summary>
	private int _lastAddedCup;

	public SaveLoadManager SaveLoadManager { get; private set; }

	public (int?, Cup) CupToEdit { get; set; }
	public LevelData[] Levels => levels;
	public List<Piece> TopPiece => _topPiece;
	public List<Piece> MiddlePiece  => _middlePiece;
	public List<Piece> BottomPiece  => _bottomPiece;
	public List<Cup> Cups => _customizedCups;

	public void LoadSettings()
	{
		SaveLoadManager = new SaveLoadManager();
		SaveLoadManager.Init();

		foreach (LevelData level in levels)
			SaveLoadManager.Add(level);

		foreach (Piece p in _topPiece)
			SaveLoadManager.Add(p);
		foreach (Piece p in _middlePiece)
			SaveLoadManager.Add(p);
		foreach (Piece p in _bottomPiece)
			SaveLoadManager.Add(p);
		foreach (Cup c in _customizedCups)
			SaveLoadManager.Add(c);

		try
		{
			SaveLoadManager.LoadAll();
		}
		catch
		{
			Debug.Log("Could not load save.");
		}
	}

	public void SaveSettings()
	{
		SaveLoadManager.SaveAll();
	}

	/// <summary>
	/// Fills the first unsaved cup slot, or the slot that it filled last when lastSaved is set;
	/// without lastSaved it does nothing if every slot is saved.
	/// </summary>
	public void AddCustomizedCup(Piece pT, Piece pM, Piece pB, bool lastSaved)
	{
		if (!lastSaved) _lastAddedCup = -1;
		for (int i = 0; i < _customizedCups.Count; i++)
		{
			// With lastSaved, only the slot from the previous call matches, so that slot is
			// overwritten. For example, after slot 3 is filled, a lastSaved call rewrites slot 3
			// even though it is already saved.
			if (lastSaved ? i != _lastAddedCup : _customizedCups[i].cupsSaved.saved) continue;
			_lastAddedCup = i;
			var cup = _customizedCups[i];
			cup.Top = pT;
			cup.Middle = pM;
			cup.Bottom = pB;

			cup.cupsSaved.saved = true;
			return;
		}
	}
}
