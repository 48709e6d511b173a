// Stand-in for the Unity engine's AudioClip, AudioSource and AudioRolloffMode (stubs/): no sound is
// made; playing prints "sound: <clip name>" through Engine.Print and lasts the clip's length in
// unscaled game time (audio ignores Time.timeScale, as in Unity).
using System;

namespace UnityEngine
{
    public enum AudioRolloffMode { Logarithmic, Linear, Custom }

    public sealed class AudioClip : Object
    {
        AudioClip() { }

        int samples;
        int frequency;

        public float length { get { return frequency > 0 ? (float)samples / frequency : 0f; } }

        // As in Unity: lengthSamples per channel at frequency samples a second.
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, samples = lengthSamples, frequency = frequency };
        }
    }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float spatialBlend { get; set; }
        public float dopplerLevel { get; set; } = 1f;
        public float spread { get; set; }
        public float minDistance { get; set; } = 1f;
        public float maxDistance { get; set; } = 500f;
        public AudioRolloffMode rolloffMode { get; set; } = AudioRolloffMode.Logarithmic;

        // The clip started by Play, and when; one-shots only keep when the last of them ends.
        [NonSerialized] AudioClip playingClip;
        [NonSerialized] float playStart;
        [NonSerialized] float oneShotsEnd = float.NegativeInfinity;

        static float Now { get { return Time.unscaledTime; } }

        // Real seconds the clip lasts at the current pitch.
        float Duration(AudioClip sound) { return sound.length / Math.Max(Math.Abs(pitch), 0.01f); }

        public bool isPlaying
        {
            get
            {
                bool main = playingClip != null && (loop || Now - playStart < Duration(playingClip));
                return main || Now < oneShotsEnd;
            }
        }

        // Seconds into the clip started by Play (one-shots do not move it, as in Unity).
        public float time
        {
            get
            {
                if (playingClip == null || !isPlaying || playingClip.length <= 0f)
                {
                    return 0f;
                }
                return ((Now - playStart) * Math.Abs(pitch)) % playingClip.length;
            }
        }

        public void Play()
        {
            if (!CanPlay(clip))
            {
                return;
            }
            playingClip = clip;
            playStart = Now;
            Announce(clip);
        }

        public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
        {
            if (!CanPlay(clip))
            {
                return;
            }
            oneShotsEnd = Math.Max(oneShotsEnd, Now + Duration(clip));
            Announce(clip);
        }

        // As in Unity: enabling the source plays its clip when playOnAwake is set; disabling stops it.
        void OnEnable()
        {
            if (playOnAwake)
            {
                Play();
            }
        }

        void OnDisable() { Stop(); }

        // Stops the clip and every one-shot.
        public void Stop()
        {
            playingClip = null;
            oneShotsEnd = float.NegativeInfinity;
        }

        // A disabled source or one on an inactive object plays nothing, as in Unity.
        bool CanPlay(AudioClip sound) { return sound != null && enabled && gameObject.activeInHierarchy; }

        void Announce(AudioClip sound)
        {
            if (!mute)
            {
                Engine.Print("sound: " + sound.name);
            }
        }
    }
}
