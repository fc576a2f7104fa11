// Stand-in for Unity's AudioSource (UnityEngine): plays nothing but keeps its state, and its time
// follows the simulated audio clock (AudioSettings.dspTime) while playing, stopping at the clip's end.
using UnityEngine.Audio;

namespace UnityEngine
{
    public sealed class AudioSource : Behaviour
    {
        AudioClip m_Clip;
        float m_Volume = 1f;
        float m_Pitch = 1f;
        public bool loop;
        public bool mute;
        public bool playOnAwake = true;
        public float spatialBlend;
        public int priority = 128;
        public AudioMixerGroup outputAudioMixerGroup;

        // Playback state: the clip position is advanced lazily from the audio clock.
        [System.NonSerialized] bool m_Playing, m_Paused;
        [System.NonSerialized] float m_Time;
        [System.NonSerialized] double m_LastClock, m_StartAt, m_OneShotsEnd;

        // A new clip stops the source, as Unity.
        public AudioClip clip { get => m_Clip; set { Advance(); if (m_Clip != value) { m_Playing = m_Paused = false; m_Time = 0f; } m_Clip = value; } }
        public float volume { get => m_Volume; set => m_Volume = Mathf.Clamp01(value); }
        public float pitch { get => m_Pitch; set { Advance(); m_Pitch = value; } }

        public bool isPlaying
        {
            get { Advance(); return (m_Playing && !m_Paused) || m_OneShotsEnd > Clock; }
        }

        public float time
        {
            get { Advance(); return m_Time; }
            set { Advance(); m_Time = m_Clip != null ? Mathf.Clamp(value, 0f, m_Clip.length) : 0f; }
        }

        public int timeSamples
        {
            get => m_Clip != null ? (int)(time * m_Clip.frequency) : 0;
            set => time = m_Clip != null && m_Clip.frequency > 0 ? (float)value / m_Clip.frequency : 0f;
        }

        static double Clock => AudioSettings.dspTime;

        // Brings the position up to the audio clock; called before any read or change.
        void Advance()
        {
            double now = Clock;
            double from = System.Math.Max(m_LastClock, m_StartAt);
            m_LastClock = now;
            if (!m_Playing || m_Paused || m_Clip == null || now <= from) return;
            if (AudioListener.pause) return;
            float len = m_Clip.length;
            m_Time += (float)(now - from) * m_Pitch;
            if (len <= 0f) { m_Time = 0f; m_Playing = loop; return; }
            if (m_Time >= len || m_Time < 0f)
            {
                if (loop) m_Time = Mathf.Repeat(m_Time, len);
                else { m_Time = 0f; m_Playing = false; }
            }
        }

        public void Play() => PlayScheduled(Clock);
        public void Play(ulong delaySamples) => PlayScheduled(Clock + delaySamples / (double)AudioSettings.outputSampleRate);
        public void PlayDelayed(float delay) => PlayScheduled(Clock + System.Math.Max(0f, delay));

        // Starts at the given audio clock time; isPlaying is true from now on, as Unity.
        public void PlayScheduled(double dspTime)
        {
            Advance();
            if (m_Clip == null) return;
            if (!m_Paused) m_Time = 0f;
            m_Playing = true;
            m_Paused = false;
            m_StartAt = dspTime;
            m_LastClock = Clock;
        }

        public void SetScheduledEndTime(double dspTime) { }

        // One-shots don't touch clip or time; they only keep isPlaying true while they last.
        public void PlayOneShot(AudioClip c) => PlayOneShot(c, 1f);
        public void PlayOneShot(AudioClip c, float volumeScale)
        {
            if (c == null) return;
            float p = System.Math.Abs(m_Pitch) > 1e-4f ? System.Math.Abs(m_Pitch) : 1f;
            m_OneShotsEnd = System.Math.Max(m_OneShotsEnd, Clock + c.length / p);
        }

        public void Stop()
        {
            Advance();
            m_Playing = false;
            m_Paused = false;
            m_Time = 0f;
            m_OneShotsEnd = 0;
        }

        public void Pause() { Advance(); if (m_Playing) m_Paused = true; }
        public void UnPause() { Advance(); m_Paused = false; }

        void OnEnable() { if (playOnAwake && m_Clip != null && !m_Playing) Play(); }
        void OnDisable() { Stop(); }
    }
}
