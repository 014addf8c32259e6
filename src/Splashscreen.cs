/*
 * Waits for the splash animation to finish and for the FMOD banks to load, then starts loading the
 * Hub scene. hubLoadStarted keeps the scene from being requested again on later frames.
 */
using FMODUnity;
using TMPro;
using UnityEngine;

/// <summary>
/// Class that controles game start
/// </summary>
public class Splashscreen : MonoBehaviour
{
    private AudioBanksAsyncLoader banksLoader;
    
    private bool splashAnimationFinished;
    private bool banksLoaded;
    private bool hubLoadStarted;

    private void Start()
    {
        banksLoader = GetComponent<AudioBanksAsyncLoader>();
        banksLoader.loaded += BanksLoaded;
    }

    private void Update()
    {
        if (!hubLoadStarted && splashAnimationFinished && banksLoaded)
        {
            LoadingManager.Instance.LoadScene("Hub");
            hubLoadStarted = true;
        }
    }

    private void BanksLoaded()
    {
        // Unsubscribing makes this handler run only once.
        banksLoader.loaded -= BanksLoaded;
        banksLoaded = true;
    }

    private void AnimationFinished()
    {
        splashAnimationFinished = true;
    }
}
