// Stand-in for UnityEngine's AudioSource, AudioListener and ParticleSystem: silent and unseen, they keep their play state over Time.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum AudioRolloffMode { Logarithmic, Linear, Custom }

    public sealed class AudioSource : Behaviour
    {
        float started = -1, pausedAt = -1;
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1;
        public float pitch { get; set; } = 1;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float spatialBlend { get; set; }
        public float minDistance { get; set; } = 1;
        public float maxDistance { get; set; } = 500;
        public int priority { get; set; } = 128;
        public float panStereo { get; set; }
        public float dopplerLevel { get; set; } = 1;
        public AudioRolloffMode rolloffMode { get; set; }
        public bool ignoreListenerPause { get; set; }
        public bool ignoreListenerVolume { get; set; }
        public readonly List<AudioClip> oneShots = new List<AudioClip>();
        float Elapsed => ((pausedAt >= 0 ? pausedAt : Time.unscaledTime) - started) * Math.Abs(pitch);
        /// <summary>
        /// AudioListener.pause is not consulted, so pausing the listener leaves sources playing
        /// here, unlike Unity, which pauses them.
        /// </summary>
        public bool isPlaying => started >= 0 && pausedAt < 0 && clip != null && enabled && gameObject.activeInHierarchy && (loop || Elapsed < clip.length);
        public float time
        {
            get => started < 0 || clip == null ? 0 : loop && clip.length > 0 ? Elapsed % clip.length : Math.Min(Elapsed, clip.length);
            set { if (started < 0) started = Time.unscaledTime; started = (pausedAt >= 0 ? pausedAt : Time.unscaledTime) - value / Math.Max(Math.Abs(pitch), 1e-6f); }
        }
        public int timeSamples { get => clip == null ? 0 : (int)(time * clip.frequency); set { if (clip != null) time = (float)value / clip.frequency; } }
        public void Play() { started = Time.unscaledTime; pausedAt = -1; }
        /// <summary>
        /// The delay is ignored and playback starts at once, unlike Unity, which waits the given
        /// number of samples.
        /// </summary>
        public void Play(ulong delay) => Play();
        public void PlayDelayed(float delay) { started = Time.unscaledTime + delay; pausedAt = -1; }
        public void PlayOneShot(AudioClip c) => PlayOneShot(c, 1);
        /// <summary>
        /// Only appends the clip to oneShots, a list Unity's AudioSource does not have, and leaves
        /// the source's play state and time unchanged.
        /// </summary>
        public void PlayOneShot(AudioClip c, float volumeScale) { if (c != null) oneShots.Add(c); }
        public void Stop() { started = -1; pausedAt = -1; }
        public void Pause() { if (started >= 0 && pausedAt < 0) pausedAt = Time.unscaledTime; }
        public void UnPause() { if (pausedAt >= 0) { started += Time.unscaledTime - pausedAt; pausedAt = -1; } }
        /// <summary>
        /// Does nothing in this stub, unlike Unity, which creates a temporary object that plays the
        /// clip at that point.
        /// </summary>
        public static void PlayClipAtPoint(AudioClip c, Vector3 position, float volume = 1) { }
        internal override void EngineAwake() { if (playOnAwake && clip != null) Play(); }
    }

    public sealed class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1;
        public static bool pause { get; set; }
    }

    public enum ParticleSystemStopBehavior { StopEmittingAndClear, StopEmitting }
    public enum ParticleSystemScalingMode { Hierarchy, Local, Shape }
    public enum ParticleSystemSimulationSpace { Local, World, Custom }
    public enum ParticleSystemCurveMode { Constant, Curve, TwoCurves, TwoConstants }
    public enum ParticleSystemGradientMode { Color, Gradient, TwoColors, TwoGradients, RandomColor }

    public sealed class ParticleSystemRenderer : Renderer { public Material trailMaterial { get; set; } }

    public sealed class ParticleSystem : Component
    {
        [Serializable]
        public struct MinMaxCurve
        {
            public ParticleSystemCurveMode mode { get; set; }
            public float constant { get => constantMax; set { constantMax = value; constantMin = value; } }
            public float constantMin { get; set; }
            public float constantMax { get; set; }
            public float curveMultiplier { get; set; }
            public MinMaxCurve(float constant) : this() { this.constant = constant; }
            public MinMaxCurve(float min, float max) : this() { constantMin = min; constantMax = max; mode = ParticleSystemCurveMode.TwoConstants; }
            public float Evaluate(float time) => mode == ParticleSystemCurveMode.TwoConstants ? (constantMin + constantMax) / 2 : constantMax;
            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
        }
        [Serializable]
        public struct MinMaxGradient
        {
            public ParticleSystemGradientMode mode { get; set; }
            public Color color { get => colorMax; set { colorMax = value; colorMin = value; } }
            public Color colorMin { get; set; }
            public Color colorMax { get; set; }
            public MinMaxGradient(Color color) : this() { this.color = color; }
            public MinMaxGradient(Color min, Color max) : this() { colorMin = min; colorMax = max; mode = ParticleSystemGradientMode.TwoColors; }
            public static implicit operator MinMaxGradient(Color color) => new MinMaxGradient(color);
        }
        public struct MainModule
        {
            readonly ParticleSystem ps;
            internal MainModule(ParticleSystem p) { ps = p; }
            public float duration { get => ps.duration; set => ps.duration = value; }
            public bool loop { get => ps.loop; set => ps.loop = value; }
            public bool playOnAwake { get => ps.playOnAwake; set => ps.playOnAwake = value; }
            public MinMaxCurve startDelay { get => ps.startDelay; set => ps.startDelay = value; }
            public MinMaxCurve startLifetime { get => ps.startLifetime; set => ps.startLifetime = value; }
            public MinMaxCurve startSpeed { get => ps.startSpeed; set => ps.startSpeed = value; }
            public MinMaxCurve startSize { get => ps.startSize; set => ps.startSize = value; }
            public MinMaxCurve startRotation { get => ps.startRotation; set => ps.startRotation = value; }
            public MinMaxGradient startColor { get => ps.startColor; set => ps.startColor = value; }
            public float simulationSpeed { get => ps.simulationSpeed; set => ps.simulationSpeed = value; }
            public ParticleSystemScalingMode scalingMode { get => ps.scalingMode; set => ps.scalingMode = value; }
            public ParticleSystemSimulationSpace simulationSpace { get => ps.simulationSpace; set => ps.simulationSpace = value; }
            public int maxParticles { get => ps.maxParticles; set => ps.maxParticles = value; }
            public bool useUnscaledTime { get => ps.useUnscaledTime; set => ps.useUnscaledTime = value; }
        }
        public struct EmissionModule
        {
            readonly ParticleSystem ps;
            internal EmissionModule(ParticleSystem p) { ps = p; }
            public bool enabled { get => ps.emissionEnabled; set => ps.emissionEnabled = value; }
            public MinMaxCurve rateOverTime { get => ps.rateOverTime; set => ps.rateOverTime = value; }
        }

        internal float duration = 5, simulationSpeed = 1;
        internal bool loop = true, playOnAwake = true, emissionEnabled = true, useUnscaledTime;
        internal MinMaxCurve startDelay, startLifetime = 5, startSpeed = 5, startSize = 1, startRotation, rateOverTime = 10;
        internal MinMaxGradient startColor_ = Color.white;
        internal ParticleSystemScalingMode scalingMode = ParticleSystemScalingMode.Local;
        internal ParticleSystemSimulationSpace simulationSpace;
        internal int maxParticles = 1000;
        float started = -1, pausedAt = -1, stoppedAt = -1;
        int emitted;

        public MainModule main => new MainModule(this);
        public EmissionModule emission => new EmissionModule(this);
        public MinMaxGradient startColor { get => startColor_; set => startColor_ = value; }
        float Now => useUnscaledTime ? Time.unscaledTime : Time.time;
        float Elapsed => started < 0 ? 0 : ((pausedAt >= 0 ? pausedAt : Now) - started) * simulationSpeed;
        float Life => startDelay.constantMax + startLifetime.constantMax;
        public float time { get => loop && duration > 0 ? Elapsed % duration : Math.Min(Elapsed, duration); set => started = Now - value / Math.Max(simulationSpeed, 1e-6f); }
        public bool isEmitting => started >= 0 && pausedAt < 0 && stoppedAt < 0 && emissionEnabled && (loop || Elapsed < duration);
        public bool isPlaying => started >= 0 && pausedAt < 0 && (isEmitting || (stoppedAt >= 0 ? Now - stoppedAt : Elapsed - duration) < startLifetime.constantMax);
        public bool isPaused => pausedAt >= 0;
        public bool isStopped => !isPlaying && !isPaused;
        /// <summary>
        /// This is an estimate from the emission rate and the elapsed time rather than a count of
        /// simulated particles, which is what Unity keeps.
        /// </summary>
        public int particleCount => isPlaying ? Math.Min(maxParticles, emitted + (isEmitting ? (int)(rateOverTime.constantMax * Math.Min(Elapsed, startLifetime.constantMax)) : 0)) : 0;

        IEnumerable<ParticleSystem> Systems(bool withChildren) => withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
        public void Play(bool withChildren = true) { foreach (var p in Systems(withChildren)) { if (p.pausedAt >= 0 && p.started >= 0) { p.started += p.Now - p.pausedAt; p.pausedAt = -1; } else if (!p.isEmitting) { p.started = p.Now; p.stoppedAt = -1; p.emitted = 0; } } }
        public void Stop(bool withChildren = true, ParticleSystemStopBehavior stopBehavior = ParticleSystemStopBehavior.StopEmitting)
        {
            foreach (var p in Systems(withChildren)) { if (stopBehavior == ParticleSystemStopBehavior.StopEmittingAndClear) p.started = -1; else if (p.started >= 0) p.stoppedAt = p.Now; p.pausedAt = -1; }
        }
        public void Pause(bool withChildren = true) { foreach (var p in Systems(withChildren)) if (p.started >= 0 && p.pausedAt < 0) p.pausedAt = p.Now; }
        public void Clear(bool withChildren = true) { foreach (var p in Systems(withChildren)) p.emitted = 0; }
        public void Simulate(float t, bool withChildren = true, bool restart = true, bool fixedTimeStep = true) { foreach (var p in Systems(withChildren)) { p.started = p.Now - t / Math.Max(p.simulationSpeed, 1e-6f); p.pausedAt = p.Now; } }
        /// <summary>
        /// Only adds to the tally behind particleCount, unlike Unity, which spawns that many
        /// particles.
        /// </summary>
        public void Emit(int count) { if (started < 0) started = Now; emitted += count; }
        public bool IsAlive(bool withChildren = true) => Systems(withChildren).Any(p => p.isPlaying);
        internal override void EngineAwake() { if (playOnAwake) Play(false); }
    }
}
