/*
 * Level menu that creates one numbered button per level, locks those whose GameProgress flag is
 * false, and reports the chosen index through onLevelSelect. Levels must be set before Start runs,
 * and GameProgress.Levels must hold at least as many entries by then.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class LevelSelectScreen : MonoBehaviour
{
	[SerializeField] private Transform levelsContainer;
	[SerializeField] private LevelButton levelButtonPrefab;
	[SerializeField] private PuzzleGridBehaviour puzzlePrefab;
	[SerializeField] private Button hubButton;
	
	public ICollection<LevelData> Levels { private get; set; }
	
	public IList<bool> Unlocked { private get; set; }

	public event Action<int> onLevelSelect;
	public event Action onHubReturn;

	private void Start()
	{
		hubButton.onClick.AddListener(() => { onHubReturn?.Invoke(); });

		for(var i = 0; i < Levels.Count; i++)
		{
			// This per-iteration copy makes each click handler report its own index. Labels are
			// 1-based, so index 0 shows 1.
			var index = i;
			var levelButton = Instantiate(levelButtonPrefab, levelsContainer);

			levelButton.Locked = !GameProgress.Levels[i];
			levelButton.GetComponentInChildren<TMP_Text>().text = (index + 1).ToString();
			
			var internalButton = levelButton.GetComponentInChildren<Button>();

			if (!GameProgress.Levels[i])
			{
				internalButton.interactable = false;
				continue;
			}

			
			internalButton.onClick.AddListener(() => { LoadLevel(index); });
		}

		EventSystem eventSystem = EventSystem.current;
		// Focus goes to the first Button found under the container.
		var firstSelectedGameObject = levelsContainer.GetComponentInChildren<Button>();
		eventSystem.SetSelectedGameObject(firstSelectedGameObject.gameObject);
	}

	private void LoadLevel(int level)
	{
		onLevelSelect?.Invoke(level);
	}
}
