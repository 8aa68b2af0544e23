// Stand-in for UnityEngine's AudioSource, AudioClip and UnityEngine.Audio's mixer types (engine stub; see README).
using System;
using System.Collections.Generic;
using UnityEngine.Audio;

namespace UnityEngine
{
    /// <summary>A clip's name and length; no samples. Builders: AudioClip.Create(name, samples, 1, frequency, false).</summary>
    public partial class AudioClip : Object
    {
        int m_Samples;
        int m_Channels = 1;
        int m_Frequency = 44100;

        protected AudioClip() { }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip
            {
                name = name,
                m_Samples = lengthSamples,
                m_Channels = channels,
                m_Frequency = frequency > 0 ? frequency : 44100,
            };
        }

        public int channels => m_Channels;
        public int frequency => m_Frequency;
        public float length => (float)m_Samples / m_Frequency;
    }

    /// <summary>
    /// Silent: a played clip counts as playing for its length (forever when looping). As in Unity,
    /// playOnAwake (default true) plays the clip when enabled, and disabling stops it.
    /// </summary>
    public partial class AudioSource : Behaviour
    {
        [SerializeField] AudioClip m_Clip;
        [SerializeField] bool m_Loop;
        [SerializeField] bool m_Mute;
        [SerializeField] bool m_PlayOnAwake = true;

        bool playing;
        float time;
        List<float> oneShotsLeft;

        public AudioClip clip { get => m_Clip; set => m_Clip = value; }
        public bool loop { get => m_Loop; set => m_Loop = value; }
        public bool mute { get => m_Mute; set => m_Mute = value; }

        public bool playOnAwake { get => m_PlayOnAwake; set => m_PlayOnAwake = value; }

        void OnEnable()
        {
            if (m_PlayOnAwake) Play();
        }

        void OnDisable() => Stop();

        public bool isPlaying => playing || (oneShotsLeft != null && oneShotsLeft.Count > 0);

        public void Play()
        {
            if (m_Clip == null) return;
            playing = true;
            time = 0f;
        }

        public void Stop()
        {
            playing = false;
            oneShotsLeft?.Clear();
        }

        public void PlayOneShot(AudioClip clip) => PlayOneShot(clip, 1f);

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip == null) return;
            (oneShotsLeft ??= new List<float>()).Add(clip.length);
        }

        internal override void EngineUpdate(float dt)
        {
            if (playing)
            {
                time += dt;
                float length = m_Clip != null ? m_Clip.length : 0f;
                if (m_Loop && length > 0f) time %= length;
                else if (!m_Loop && time >= length) playing = false;
            }
            if (oneShotsLeft == null) return;
            for (int i = oneShotsLeft.Count - 1; i >= 0; i--)
                if ((oneShotsLeft[i] -= dt) <= 0f) oneShotsLeft.RemoveAt(i);
        }
    }
}

namespace UnityEngine.Audio
{
    /// <summary>
    /// A mixer asset: named snapshots (one active, the first at start) and groups. Builders:
    /// new AudioMixer(name, snapshotNames...), AddGroup(name). Host/tests read ActiveSnapshot.
    /// </summary>
    public partial class AudioMixer : Object
    {
        readonly List<AudioMixerSnapshot> snapshots = new();

        public AudioMixer(string name, params string[] snapshotNames)
        {
            this.name = name;
            foreach (var s in snapshotNames) snapshots.Add(new AudioMixerSnapshot(this, s));
            ActiveSnapshot = snapshots.Count > 0 ? snapshots[0] : null;
        }

        /// <summary>The snapshot last transitioned to (host-facing).</summary>
        public AudioMixerSnapshot ActiveSnapshot { get; internal set; }

        public AudioMixerSnapshot FindSnapshot(string name) => snapshots.Find(s => s.name == name);

        public AudioMixerGroup AddGroup(string name) => new AudioMixerGroup(this, name);
    }

    public partial class AudioMixerSnapshot : Object
    {
        internal AudioMixerSnapshot(AudioMixer mixer, string name) { audioMixer = mixer; this.name = name; }

        public AudioMixer audioMixer { get; }

        /// <summary>Makes this the mixer's active snapshot at once (no fade is simulated); a change is reported to the host.</summary>
        public void TransitionTo(float timeToReach)
        {
            if (audioMixer.ActiveSnapshot != this) Host.Output.WriteLine("[audio] " + audioMixer.name + " snapshot " + name);
            audioMixer.ActiveSnapshot = this;
        }
    }

    public partial class AudioMixerGroup : Object
    {
        internal AudioMixerGroup(AudioMixer mixer, string name) { audioMixer = mixer; this.name = name; }

        public AudioMixer audioMixer { get; }
    }
}
