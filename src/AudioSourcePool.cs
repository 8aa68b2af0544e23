/*
 * Pools AudioSource objects as a single instance and returns each handed-out source to the pool
 * once it has played through.
 */
using UnityEngine;
using System.Collections;

public class AudioSourcePool : ObjectPool<AudioSource>
{
    static public AudioSourcePool Instance
    { get; private set; }

    protected override void Awake()
    {
        if (Instance == null)
        {
            base.Awake();
            Instance = this;
        }
        else
        {
            Destroy(gameObject);
        }
    }

    public override AudioSource GetNextAvailable()
    {
        AudioSource source = base.GetNextAvailable();
        // The coroutine waits first for playback to begin and then for it to end, so a source that
        // is never played stays checked out.
        StartCoroutine(WaitAndRetire(source));

        return source;
    }

    private IEnumerator WaitAndRetire(AudioSource audioSource)
    {
        while (!audioSource.isPlaying)
        {
            yield return null;
        }

        while (audioSource.isPlaying)
        {
            yield return null;
        }

        Retire(audioSource);
    }
}
