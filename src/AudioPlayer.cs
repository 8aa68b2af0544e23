using UnityEngine;
using UnityEngine.Audio;
using System.Collections;

/// <summary>
/// The first instance becomes the shared Instance; later copies destroy their own GameObject.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class AudioPlayer : MonoBehaviour
{
    // delegate for all audio completion callbacks
    public delegate void OnBGTrackCompleted();

    [SerializeField] private AudioClip backgroundTrack;
    [SerializeField] private AudioMixerSnapshot defaultBGSnapshot;
    [SerializeField] private AudioMixerSnapshot temporaryBGSnapshot;
    [SerializeField] private AudioMixer sfxMixer;
    [SerializeField] private AudioMixerGroup sfxMixerGroup;
    [Tooltip("Stars playing the configured background track on Awake")]
    [SerializeField] private bool playBGTrackOnAwake;
    [Tooltip("(Optional) Wire up the Music Toggle here")]
    [SerializeField] private Toggle musicToggle;
    [Tooltip("(Optional) Wire up the SFX Toggle here")]
    [SerializeField] private Toggle sfxToggle;

    [Tooltip("In Seconds")]
    [SerializeField] private float timeToTransitionToTempBG = 0.3f;

    [Tooltip("In Seconds")]
    [SerializeField] private float timeToTransitionToBG = 0.3f;

    private readonly string PREF_MUSIC_OFF_KEY = "MusicIsOff";
    private readonly string PREF_SFX_OFF_KEY = "SFXIsOff";

    private readonly string SFX_MIXER_NORMAL_SNAPSHOT = "Normal";
    private readonly string SFX_MIXER_MUTED_SNAPSHOT = "Muted";

    static public AudioPlayer Instance
    { get; private set; }

    public bool PrefersMusicOff
    {
        get
        {
            return Utility.StorageHelper.GetBool(PREF_MUSIC_OFF_KEY);
        }
        private set
        {
            Utility.StorageHelper.SetBool(PREF_MUSIC_OFF_KEY, value);
            Utility.StorageHelper.Save();
        }
    }

    private bool PrefersSFXOff
    {
        get
        {
            return Utility.StorageHelper.GetBool(PREF_SFX_OFF_KEY);
        }
        set
        {
            Utility.StorageHelper.SetBool(PREF_SFX_OFF_KEY, value);
            Utility.StorageHelper.Save();
        }
    }

    private bool isPlayingBackgroundTrack;
    // Private Variables

    private AudioSource bgAudioSource;

    /// <summary>
    /// Destroy takes effect at the end of the frame, so a duplicate returns at once.
    /// </summary>
    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            Destroy(gameObject);
            return;
        }

        bgAudioSource = GetComponent<AudioSource>();
        if (playBGTrackOnAwake)
        {
            PlayBackgroundTrack();
        }

        // The SFX mixer snapshot is reapplied here so the saved mute choice holds from the first
        // frame.
        SetPreferredSFXMuteState();
        if (musicToggle)
        {
            musicToggle.SetState(!PrefersMusicOff);
        }

        if (sfxToggle)
        {
            sfxToggle.SetState(!PrefersSFXOff);
        }
    }

    /// <summary>
    /// The snapshot names must match snapshots defined on sfxMixer, or FindSnapshot returns
    /// nothing.
    /// </summary>
    private void SetSFXMuteState(bool isMuted)
    {
        var stateName = SFX_MIXER_NORMAL_SNAPSHOT;
        if (isMuted)
        {
            stateName = SFX_MIXER_MUTED_SNAPSHOT;
        }

        // A transition time of zero switches snapshots immediately.
        sfxMixer.FindSnapshot(stateName).TransitionTo(0);        
    }

    /// <summary>
    /// First waits for playback to actually start, because the source may not report isPlaying on
    /// the same frame Play is called.
    /// </summary>
    private IEnumerator WaitAndResetBackgroundTrack(OnBGTrackCompleted callback)
    {
        while (!bgAudioSource.isPlaying)
        {
            yield return null;
        }

        // Once the one-shot clip ends, the looping default track resumes before the callback runs.
        while (bgAudioSource.isPlaying)
        {
            yield return null;
        }

        // If music was turned off meanwhile, PlayBackgroundTrack does nothing, but the callback
        // still fires.
        PlayBackgroundTrack();

        if (callback != null)
        {
            callback();
        }
    }

    /// <summary>
    /// Plays the specified Background Track with transition effects. If no arguments are passed, the default
    /// background track is played.
    /// if callback function is supplied, waits until the track is done to callback.
    /// Example Usage - one shot background tracks.
    /// </summary>
    /// <param name="bgTrack">Optional Audio Clip to play as the background track</param>
    /// <param name="callback">Optional Callback to be called when the background track finishes playing.
    /// NOTE - This option is only available when you pass in a custom audio clip.</param>
    public void PlayBackgroundTrack(AudioClip bgTrack = null, OnBGTrackCompleted callback = null)
    {
        bool waitAndReset = false;
        // When music is off, nothing plays and no callback is ever scheduled or invoked.
        if (!PrefersMusicOff)
        {
            if (bgTrack == null)
            {
                bgAudioSource.clip = backgroundTrack;
                bgAudioSource.loop = true;
                defaultBGSnapshot.TransitionTo(timeToTransitionToBG);
            }
            else
            {
                bgAudioSource.clip = bgTrack;
                temporaryBGSnapshot.TransitionTo(timeToTransitionToTempBG);
                // Custom clips play once, so the coroutine below can detect their end and restore
                // the default loop.
                bgAudioSource.loop = false;
                waitAndReset = true;
            }
            isPlayingBackgroundTrack = true;
            bgAudioSource.Play();

            if (waitAndReset)
            {
                StartCoroutine(WaitAndResetBackgroundTrack(callback));
            }
        }
    }

    /// <summary>
    /// Stops the configured background track from playing. 
    /// If no background track is playing, this does nothing.
    /// </summary>
    public void StopBackgroundTrack()
    {
        Debug.Log("isPlayingBackgroundTrack" + isPlayingBackgroundTrack);
        if (isPlayingBackgroundTrack)
        {
            bgAudioSource.Stop();
            isPlayingBackgroundTrack = false;
        }
    }

    public AudioMixerGroup GetSFXMixerGroup()
    {
        return sfxMixerGroup;
    }

    /// <summary>
    /// The preference is flipped and saved before it is read back, so it decides between stopping
    /// and playing.
    /// </summary>
    public void ToggleBackgroundTrack()
    {
        PrefersMusicOff = !PrefersMusicOff;
        if (PrefersMusicOff)
        {
            StopBackgroundTrack();
        }
        else
        {
            PlayBackgroundTrack();
        }
    }

    public void ToggleSFXTrack()
    {
        PrefersSFXOff = !PrefersSFXOff;
        SetPreferredSFXMuteState();
    }

    public void SetPreferredSFXMuteState()
    {
        SetSFXMuteState(PrefersSFXOff);
    }

    /// <summary>
    /// Mutes the SFX Mixer
    /// </summary>
    public void MuteSFX()
    {
        SetSFXMuteState(true);
    }

    /// <summary>
    /// Unmutes the SFX Mixer
    /// </summary>
    public void UnmuteSFX()
    {
        SetSFXMuteState(false);
    }
}
