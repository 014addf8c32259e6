/*
 * Shows the lock graphic in Start if Locked was set before then.
 */
using UnityEngine;

public class LevelButton : MonoBehaviour
{
	[SerializeField] private GameObject lockGraphics;
	
	public bool Locked { get; set; }

	private void Start()
	{
		lockGraphics.SetActive(Locked);
	}
}
