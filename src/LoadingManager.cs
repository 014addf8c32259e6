/*
 * Persistent singleton that shows a loading screen, waits minLoadTime, then loads a scene
 * asynchronously and hides the screen when loading finishes. loadStarted and loadEnded mark the
 * start and end of each load for listeners.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadingManager : MonoBehaviour
{
    private static LoadingManager instance;
    public static LoadingManager Instance => instance;

    [SerializeField] private GameObject loadingScreen;
    [SerializeField] private float minLoadTime = 0.1f;

    public event Action loadStarted;
    public event Action loadEnded;

    private void Awake()
    {
        // A duplicate destroys its own object and leaves the first instance in place.
        if (instance != null) { Destroy(gameObject); return; }
        instance = this;
        DontDestroyOnLoad(gameObject);
        loadingScreen.SetActive(false);
    }

    public void LoadScene(string sceneName) 
    {
        loadingScreen.SetActive(true);
        loadStarted?.Invoke();
        StartCoroutine(LoadSceneAsync(sceneName));
    }

    private IEnumerator LoadSceneAsync(string sceneName)
    {
        // The fixed wait keeps the screen up even when loading is quick. With 0.1 s, the screen
        // shows for at least that long.
        yield return new WaitForSeconds(minLoadTime);
        AsyncOperation loadOp = SceneManager.LoadSceneAsync(sceneName);
        while (!loadOp.isDone)
        {
            yield return null;
        }
        loadingScreen.SetActive(false);
        loadEnded?.Invoke();
    }
}
