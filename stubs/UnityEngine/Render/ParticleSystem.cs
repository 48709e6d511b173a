// Stand-in for the Unity engine's ParticleSystem and its main and shape modules (stubs/): it keeps
// its settings and its playing state in game time; no particles are simulated or drawn.
using System;

namespace UnityEngine
{
    public enum ParticleSystemGradientMode { Color, Gradient, TwoColors, TwoGradients, RandomColor }

    public sealed class ParticleSystem : Component
    {
        float duration = 5f;
        bool loop = true;
        MinMaxCurve startLifetime = 5f;
        MinMaxCurve startSize = 1f;
        MinMaxGradient startColor = Color.white;
        float shapeRadius = 1f;

        [NonSerialized] bool playing;
        [NonSerialized] float playStartTime;

        // Playing from Play until Stop; without loop, also until the last particle emitted at the
        // end of the duration has lived out its lifetime.
        public bool isPlaying
        {
            get { return playing && (loop || Time.time - playStartTime < duration + startLifetime.constant); }
        }

        // Like Unity, Play and Stop also reach the particle systems of the children.
        public void Play(bool withChildren = true)
        {
            foreach (var system in Targets(withChildren))
            {
                if (!system.isPlaying)
                {
                    system.playing = true;
                    system.playStartTime = Time.time;
                }
            }
        }

        public void Stop(bool withChildren = true)
        {
            foreach (var system in Targets(withChildren))
            {
                system.playing = false;
            }
        }

        // Emitted particles would only be drawn; playing state is not touched, as in Unity.
        public void Emit(int count) { }

        ParticleSystem[] Targets(bool withChildren)
        {
            return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
        }

        public MainModule main { get { return new MainModule(this); } }
        public ShapeModule shape { get { return new ShapeModule(this); } }

        // Views onto the system, as in Unity: setting a property changes the system itself.
        public struct MainModule
        {
            readonly ParticleSystem system;
            internal MainModule(ParticleSystem system) { this.system = system; }

            public float duration { get { return system.duration; } set { system.duration = value; } }
            public bool loop { get { return system.loop; } set { system.loop = value; } }
            public MinMaxCurve startLifetime { get { return system.startLifetime; } set { system.startLifetime = value; } }
            public MinMaxCurve startSize { get { return system.startSize; } set { system.startSize = value; } }
            public MinMaxGradient startColor { get { return system.startColor; } set { system.startColor = value; } }
        }

        public struct ShapeModule
        {
            readonly ParticleSystem system;
            internal ShapeModule(ParticleSystem system) { this.system = system; }

            public float radius { get { return system.shapeRadius; } set { system.shapeRadius = value; } }
        }

        [Serializable]
        public struct MinMaxCurve
        {
            public float constant;

            public MinMaxCurve(float constant) { this.constant = constant; }

            public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve(constant); }
        }

        [Serializable]
        public struct MinMaxGradient
        {
            public ParticleSystemGradientMode mode;
            public Color color;
            public Gradient gradient;

            public MinMaxGradient(Color color) { mode = ParticleSystemGradientMode.Color; this.color = color; gradient = null; }

            public static implicit operator MinMaxGradient(Color color) { return new MinMaxGradient(color); }
        }
    }
}
