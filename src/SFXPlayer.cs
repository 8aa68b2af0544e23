/*
 * Plays sound effects and background tracks for one object, using ten inspector clip slots that
 * are exposed as no-argument methods so they can be bound to events. Effects play through an
 * AudioSource borrowed from the shared AudioSourcePool, which is kept until the pool reports it
 * retired. Background tracks go through the shared AudioPlayer. Stop ends both the borrowed source
 * and any background track this player started, and each PlaySFX that passes its checks runs Stop
 * first, so a new effect replaces the previous one.
 */
using UnityEngine;

public class SFXPlayer : MonoBehaviour {
    [SerializeField] private AudioClip audioClip01;
    [SerializeField] private AudioClip audioClip02;
    [SerializeField] private AudioClip audioClip03;
    [SerializeField] private AudioClip audioClip04;
    [SerializeField] private AudioClip audioClip05;
    [SerializeField] private AudioClip audioClip06;
    [SerializeField] private AudioClip audioClip07;
    [SerializeField] private AudioClip audioClip08;
    [SerializeField] private AudioClip audioClip09;
    [SerializeField] private AudioClip audioClip10;

    public AudioClip ohhCool;
    public AudioClip brrClip;

    /// <summary>
    /// Borrowed lazily from the pool on the first effect and then reused. DereferenceAudioSource
    /// sets it back to null when the pool retires it, so the next play borrows another source.
    /// </summary>
    private AudioSource audioSource;
    /// <summary>
    /// True from PlayBackgroundTrack until the callback or Stop clears it. Stop only silences the
    /// background track while this is set.
    /// </summary>
    private bool isPlayingBGTrack;
    private bool isMuted;

    public System.Collections.Generic.List<AudioClip> afterEatingClip;

    void Awake() {
        Unmute();
    }

    void Start() {
        // Without this subscription, a retired source would stay cached here. The instance check
        // allows a scene that has no pool.
        if (AudioSourcePool.Instance) {
            AudioSourcePool.Instance.OnRetiredEvent += DereferenceAudioSource;
        }
    }

    void OnDestroy() {
        if (AudioSourcePool.Instance) {
            AudioSourcePool.Instance.OnRetiredEvent -= DereferenceAudioSource;
        }
    }

    public void PlaySFX(AudioClip sfxClip) {
        if (sfxClip == null) {
            Debug.LogWarning("SFXPlayer: AudioClip is null");
            return;
        }

        // Muting only skips effects; PlayBackgroundTrack never reads isMuted.
        if (isMuted) {
            return;
        }

        // Stopping first ends the previous effect on this source, and any background track this
        // player started, before the new clip plays.
        Stop();

        // Unity's bool check on an object also treats a destroyed source as missing.
        if (!audioSource) {
            audioSource = AudioSourcePool.Instance.GetNextAvailable();
        }

        Debug.Log("Playing Clip: " + sfxClip);
        audioSource.PlayOneShot(sfxClip);
    }

    public void PlayBackgroundTrack(AudioClip bgTrack) {
        Debug.Log("Play bg : " + gameObject.name);
        if (bgTrack == null) {
            Debug.LogWarning("SFXPlayer: AudioClip is null");
            return;
        }

        if (AudioPlayer.Instance == null) {
            Debug.LogError("SFXPlayer: Cannot find instance of AudioPlayer in the Scene!");
            return;
        }

        isPlayingBGTrack = true;
        // Once AudioPlayer invokes the callback, the flag is cleared, so Stop no longer treats the
        // track as this player's.
        AudioPlayer.Instance.PlayBackgroundTrack(bgTrack, () => isPlayingBGTrack = false);
    }

    public void Stop() {
        if (audioSource) {
            audioSource.Stop();
        }

        Debug.Log("Name : " + gameObject.name + " isPlayingBGTrack " + isPlayingBGTrack);
        if (isPlayingBGTrack) {
            // A null track is handed to AudioPlayer, and only for a track this player started.
            AudioPlayer.Instance.PlayBackgroundTrack(null, null);
            isPlayingBGTrack = false;
        }
    }

    private void DereferenceAudioSource(AudioSource _audioSource) {
        // Only the source this player holds is cleared; retirements of other pool sources are
        // ignored.
        if (audioSource == _audioSource) {
            audioSource = null;
        }
    }

    public void Mute() {
        isMuted = true;
    }

    public void Unmute() {
        isMuted = false;
    }

    public void PlayTwoClips(){
        if(afterEatingClip != null){
            // Random.Range with int bounds excludes the upper bound, so this picks index 0 or 1 of
            // afterEatingClip.
            PlaySFX(afterEatingClip[Mathf.Abs(Random.Range(0,2))]);
        }
    }

    public void PlaySfxSometimes(){
        int randomNum = Random.Range(0, 25);
        if(randomNum <= 25){
            PlaySFX(ohhCool);
        }
    }

    //SFX
    public void PlaySFXClip01() {
        // Each numbered wrapper takes no argument so it can be bound to an event. An unassigned
        // slot only logs a warning in PlaySFX.
        PlaySFX(audioClip01);
    }

    public void PlaySFXClip02() {
        PlaySFX(audioClip02);
    }

    public void PlaySFXClip03() {
        PlaySFX(audioClip03);
    }

    public void PlaySFXClip04() {
        PlaySFX(audioClip04);
    }

    public void PlaySFXClip05() {
        PlaySFX(audioClip05);
    }

    public void PlaySFXClip06() {
        PlaySFX(audioClip06);
    }

    public void PlaySFXClip07() {
        PlaySFX(audioClip07);
    }

    public void PlaySFXClip08() {
        PlaySFX(audioClip08);
    }

    public void PlaySFXClip09() {
        PlaySFX(audioClip09);
    }

    public void PlaySFXClip10() {
        PlaySFX(audioClip10);
    }

    //BG
    public void PlayBGTrackClip01() {
        // These reuse the same ten slots as the effect wrappers, so one clip field can serve
        // either as an effect or as a background track.
        PlayBackgroundTrack(audioClip01);
    }

    public void PlayBGTrackClip02() {
        PlayBackgroundTrack(audioClip02);
    }

    public void PlayBGTrackClip03() {
        PlayBackgroundTrack(audioClip03);
    }

    public void PlayBGTrackClip04() {
        PlayBackgroundTrack(audioClip04);
    }

    public void PlayBGTrackClip05() {
        PlayBackgroundTrack(audioClip05);
    }

    public void PlayBGTrackClip06() {
        PlayBackgroundTrack(audioClip06);
    }

    public void PlayBGTrackClip07() {
        PlayBackgroundTrack(audioClip07);
    }

    public void PlayBGTrackClip08() {
        PlayBackgroundTrack(audioClip08);
    }

    public void PlayBGTrackClip09() {
        PlayBackgroundTrack(audioClip09);
    }

    public void PlayBGTrackClip10() {
        PlayBackgroundTrack(audioClip10);
    }
}
