/*
 * Keeps one persistent audio controller that sets the FMOD Music and SFX bus volumes from two
 * separate mute sources: the player's toggles and scene loading. Awake claims the static instance
 * and looks up the buses. Start subscribes to LoadingManager's load events, so
 * LoadingManager.Instance must exist by then. Every change recomputes both volumes in
 * UpdateMuteState.
 */
using UnityEngine;
using FMODUnity;
using FMOD.Studio;
using UnityEngine.Audio;

public class AudioManager : MonoBehaviour {

    #region SINGLETON
    public static AudioManager instance { get; private set; }
    #endregion

    private Bus musicBus;
    private Bus sfxBus;

    /// <summary>
    /// Set only between LoadingManager's loadStarted and loadEnded events.
    /// </summary>
    private bool musicMutedLoading;
    private bool sfxMutedLoading;

    public bool MusicMutedUser { get; private set; }
    public bool SfxMutedUser { get; private set; }


    void Awake()
    {
        // A later copy destroys itself and returns before touching the buses, so the first
        // instance keeps its state.
        if (instance != null)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;

        musicBus = RuntimeManager.GetBus("bus:/Music");
        sfxBus = RuntimeManager.GetBus("bus:/SFX");

        DontDestroyOnLoad(gameObject);
    }

    private void Start()
    {
        LoadingManager.Instance.loadStarted += MuteMusic;
        LoadingManager.Instance.loadEnded += UnmuteMusic;
    }

    /// <summary>
    /// Sets both loading flags, so SFX are silenced along with the music while a load runs.
    /// </summary>
    private void MuteMusic()
    {
        musicMutedLoading = true;
        sfxMutedLoading = true;
        UpdateMuteState();
    }

    private void UnmuteMusic()
    {
        musicMutedLoading = false;
        sfxMutedLoading = false;
        UpdateMuteState();
    }

    public void PlayOneShot(EventReference sound, Vector3 worldPos)
    {
        RuntimeManager.PlayOneShot(sound, worldPos);
    }

    public void MuteMusicUser()
    {
        MusicMutedUser = !MusicMutedUser;
        UpdateMuteState();
    }

    public void MuteSfxUser()
    {
        SfxMutedUser = !SfxMutedUser;
        UpdateMuteState();
    }

    private void UpdateMuteState()
    {
        // A bus plays at full volume only when neither its user flag nor its loading flag is set.
        // For example, turning the music toggle back on during a load keeps music at 0 until
        // loadEnded.
        musicBus.setVolume((MusicMutedUser || musicMutedLoading) ? 0 : 1);
        sfxBus.setVolume((SfxMutedUser || sfxMutedLoading) ? 0 : 1);
    }
}
