/*
 * Loads the Hub scene when the "DEBUG To Hub" input button is pressed, checked every frame.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class EmergencyExit : MonoBehaviour
{
	private void BackToHub()
	{
		SceneManager.LoadScene("Hub");
	}
	
	private void Update()
	{
		if (Input.GetButtonDown("DEBUG To Hub"))
		{
			BackToHub();
		}
	}
}
