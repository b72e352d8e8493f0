// Stand-in for UnityEngine's Animator, Animation, AnimationCurve, clips and controllers: headless state machines that advance with Time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8, Clamp = 1 }

    public class Motion : Object { }
    public class AnimationClip : Motion
    {
        /// <summary>
        /// Settable and 1 second by default here; Unity's AnimationClip.length is read-only and
        /// comes from the clip's curves.
        /// </summary>
        public float length { get; set; } = 1;
        public float frameRate { get; set; } = 60;
        public WrapMode wrapMode { get; set; }
        public bool isLooping => wrapMode == WrapMode.Loop;
        public bool legacy { get; set; }
        // What the clip changes that the game reads: the active state of objects under the Animation's object.
        [SerializeField] List<AnimationActiveCurve> active = new List<AnimationActiveCurve>();
        // Applies the keys passed between two times of the clip (from < key.time <= to).
        internal void Apply(Transform root, float from, float to)
        {
            foreach (var c in active)
            {
                var t = c.path == "" ? root : root.Find(c.path);
                foreach (var k in c.keys) if (t != null && k.time > from && k.time <= to) t.gameObject.SetActive(k.value > 0.5f);
            }
        }
    }
    // One curve of a clip: the object at path ("" = the Animation's own) shown (value 1) or hidden (0) from each key's time.
    [Serializable] public class AnimationActiveCurve { public string path = ""; public List<Keyframe> keys = new List<Keyframe>(); }

    // One state of a controller: a clip of `length` seconds; a state that doesn't loop moves on to `next` when it ends.
    [Serializable] public class AnimatorControllerState { public string name; public float length = 1; public bool loop; public string next; }

    // Controller asset (`<path>.controller`, JSON): {"states": [{"name", "length", "loop", "next"}], "defaultState": "..."}.
    public class RuntimeAnimatorController : Object
    {
        public List<AnimatorControllerState> states = new List<AnimatorControllerState>();
        public string defaultState;
        public AnimationClip[] animationClips => states.Select(s => new AnimationClip { name = s.name, length = s.length, wrapMode = s.loop ? WrapMode.Loop : WrapMode.Once }).ToArray();
        internal AnimatorControllerState Find(int hash) => states.FirstOrDefault(s => Animator.StringToHash(s.name) == hash || Animator.StringToHash("Base Layer." + s.name) == hash);
    }

    public struct AnimatorStateInfo
    {
        internal int hash, fullHash;
        public float normalizedTime { get; internal set; }
        public float length { get; internal set; }
        public float speed { get; internal set; }
        public bool loop { get; internal set; }
        public int shortNameHash => hash;
        public int fullPathHash => fullHash;
        public int nameHash => fullHash;
        /// <summary>
        /// No tags are kept: tagHash is always 0 and IsTag always false, where Unity matches the
        /// state's tag.
        /// </summary>
        public int tagHash => 0;
        public bool IsName(string name) { int h = Animator.StringToHash(name); return h == hash || h == fullHash; }
        public bool IsTag(string tag) => false;
    }

    public enum AnimatorCullingMode { AlwaysAnimate, CullUpdateTransforms, CullCompletely }
    public enum AnimatorUpdateMode { Normal, AnimatePhysics, UnscaledTime }

    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public float speed { get; set; } = 1;
        public bool applyRootMotion { get; set; }
        public AnimatorCullingMode cullingMode { get; set; }
        public AnimatorUpdateMode updateMode { get; set; }
        public bool isInitialized => runtimeAnimatorController != null;
        public bool hasBoundPlayables => runtimeAnimatorController != null;
        readonly Dictionary<int, object> parameters = new Dictionary<int, object>();
        AnimatorControllerState state;
        float start, stoppedAt = -1;
        float Now => updateMode == AnimatorUpdateMode.UnscaledTime ? Time.unscaledTime : Time.time;

        public static int StringToHash(string name)
        {
            uint crc = 0xFFFFFFFF;
            foreach (var b in Encoding.UTF8.GetBytes(name ?? "")) { crc ^= b; for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1; }
            return (int)~crc;
        }

        AnimatorControllerState Current()
        {
            var c = runtimeAnimatorController;
            if (c == null || c.states.Count == 0) return null;
            if (state == null) { state = c.states.FirstOrDefault(s => s.name == c.defaultState) ?? c.states[0]; start = Now; }
            float now = stoppedAt >= 0 ? stoppedAt : Now;
            for (int guard = 0; !state.loop && state.next != null && guard < 100; guard++)
            {
                float len = state.length / Math.Max(speed, 1e-6f);
                var next = c.states.FirstOrDefault(s => s.name == state.next);
                if (next == null || now - start < len) break;
                start += len; state = next;
            }
            return state;
        }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            var s = Current();
            if (s == null) return new AnimatorStateInfo { speed = 1 };
            float now = stoppedAt >= 0 ? stoppedAt : Now;
            return new AnimatorStateInfo { hash = StringToHash(s.name), fullHash = StringToHash("Base Layer." + s.name), length = s.length, loop = s.loop, speed = speed, normalizedTime = s.length <= 0 ? 1 : (now - start) * speed / s.length };
        }
        /// <summary>
        /// No transitions are modelled: there is never a next state or a blend in progress, unlike
        /// Unity, where these report a running transition.
        /// </summary>
        public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo();
        public bool IsInTransition(int layerIndex) => false;
        /// <summary>
        /// Only one layer exists here, so layer indices are ignored; Unity reports and addresses
        /// the controller's own layers.
        /// </summary>
        public int layerCount => 1;
        public bool HasState(int layerIndex, int stateID) => runtimeAnimatorController?.Find(stateID) != null;

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) => Play(StringToHash(stateName), layer, normalizedTime);
        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            var s = runtimeAnimatorController?.Find(stateNameHash);
            if (s == null) { Debug.LogWarning("Animator.GotoState: State could not be found"); return; }
            bool same = s == Current();
            state = s;
            if (!same || !float.IsNegativeInfinity(normalizedTime)) start = Now - (float.IsNegativeInfinity(normalizedTime) ? 0 : normalizedTime) * s.length / Math.Max(speed, 1e-6f);
            stoppedAt = -1;
        }
        /// <summary>
        /// Both cross-fades jump straight to the state with no blend, and CrossFadeInFixedTime
        /// ignores fixedTimeOffset; Unity blends over the given duration.
        /// </summary>
        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer = -1, float normalizedTimeOffset = float.NegativeInfinity) => Play(stateName, layer, normalizedTimeOffset);
        public void CrossFadeInFixedTime(string stateName, float fixedTransitionDuration, int layer = -1, float fixedTimeOffset = 0) => Play(stateName, layer, float.NegativeInfinity);
        public void StopPlayback() { stoppedAt = -1; }
        public void StartPlayback() { stoppedAt = Now; }
        public void Rebind() { state = null; parameters.Clear(); }
        public void Update(float deltaTime) { start -= deltaTime; }

        /// <summary>
        /// A missing parameter gives the type's default without a warning, where Unity logs that
        /// the parameter does not exist.
        /// </summary>
        T Get<T>(int id) => parameters.TryGetValue(id, out var v) && v is T t ? t : default;
        /// <summary>
        /// Parameters are only stored: nothing here reads them to choose a state, unlike Unity,
        /// whose transitions test them; a trigger stays set until ResetTrigger rather than being
        /// used up by a transition.
        /// </summary>
        public void SetBool(string name, bool value) => parameters[StringToHash(name)] = value;
        public void SetBool(int id, bool value) => parameters[id] = value;
        public bool GetBool(string name) => Get<bool>(StringToHash(name));
        public bool GetBool(int id) => Get<bool>(id);
        public void SetFloat(string name, float value) => parameters[StringToHash(name)] = value;
        public void SetFloat(int id, float value) => parameters[id] = value;
        public float GetFloat(string name) => Get<float>(StringToHash(name));
        public void SetInteger(string name, int value) => parameters[StringToHash(name)] = value;
        public void SetInteger(int id, int value) => parameters[id] = value;
        public int GetInteger(string name) => Get<int>(StringToHash(name));
        public void SetTrigger(string name) => parameters[StringToHash(name)] = true;
        public void SetTrigger(int id) => parameters[id] = true;
        public void ResetTrigger(string name) => parameters.Remove(StringToHash(name));
        public void ResetTrigger(int id) => parameters.Remove(id);
    }

    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
    public sealed class AnimationState
    {
        internal float start, applied = -1;
        internal bool playing;
        public AnimationClip clip { get; internal set; }
        public string name => clip.name;
        public float speed { get; set; } = 1;
        public float length => clip.length;
        public WrapMode wrapMode { get; set; }
        public bool enabled { get => playing; set => playing = value; }
        public float weight { get; set; } = 1;
        public float time { get => (Time.time - start) * speed; set => start = Time.time - value / Math.Max(speed, 1e-6f); }
        public float normalizedTime { get => length <= 0 ? 1 : time / length; set => time = value * length; }
        internal bool Running => playing && (wrapMode == WrapMode.Loop || wrapMode == WrapMode.PingPong || wrapMode == WrapMode.ClampForever || clip.isLooping || time < length);
    }
    // Legacy Animation: plays its clips by name; a clip that doesn't loop stops playing after its length.
    public sealed class Animation : Behaviour, IEnumerable
    {
        [SerializeField] List<AnimationClip> m_Animations = new List<AnimationClip>();
        readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
        static readonly List<Animation> playingNow = new List<Animation>();
        // Each frame after Update, as Unity samples animations: the playing clips' keys passed since the last frame take effect.
        internal static void Advance()
        {
            playingNow.RemoveAll(a => !a || !a.states.Values.Any(s => s.playing));
            foreach (var a in playingNow.ToArray())
                foreach (var s in a.states.Values.Where(s => s.playing && a.isActiveAndEnabled))
                {
                    float t = s.Running ? s.time : s.length;
                    if (t > s.applied) { s.clip.Apply(a.transform, s.applied, t); s.applied = t; }
                    if (!s.Running) s.playing = false;
                }
        }
        public AnimationClip clip { get; set; }
        public bool playAutomatically { get; set; } = true;
        public WrapMode wrapMode { get; set; }
        AnimationState State(string n)
        {
            if (n == null) return null;
            if (states.TryGetValue(n, out var s)) return s;
            var c = m_Animations.FirstOrDefault(x => x && x.name == n) ?? (clip && clip.name == n ? clip : null);
            return c == null ? null : states[n] = new AnimationState { clip = c, wrapMode = c.wrapMode != WrapMode.Default ? c.wrapMode : wrapMode };
        }
        public AnimationState this[string name] => State(name);
        public bool isPlaying => states.Values.Any(s => s.Running);
        public bool IsPlaying(string name) => State(name)?.Running ?? false;
        public bool Play() => clip != null && Play(clip.name);
        public bool Play(PlayMode mode) => Play();
        public bool Play(string animation, PlayMode mode = PlayMode.StopSameLayer)
        {
            var s = State(animation);
            if (s == null) return false;
            foreach (var o in states.Values) o.playing = false;
            s.playing = true; s.time = 0; s.applied = -1;
            if (!playingNow.Contains(this)) playingNow.Add(this);
            return true;
        }
        /// <summary>
        /// fadeLength is ignored and the clip starts at once, where Unity fades the weights over
        /// fadeLength.
        /// </summary>
        public void CrossFade(string animation, float fadeLength = 0.3f, PlayMode mode = PlayMode.StopSameLayer) => Play(animation, mode);
        public void Stop() { foreach (var s in states.Values) s.playing = false; }
        public void Stop(string name) { var s = State(name); if (s != null) s.playing = false; }
        public void Rewind() { foreach (var s in states.Values) s.time = 0; }
        /// <summary>
        /// Empty here; Unity's Sample applies the current states at once, while in this stub keys
        /// only take effect in Advance.
        /// </summary>
        public void Sample() { }
        public void AddClip(AnimationClip c, string newName) { c.name = newName; m_Animations.Add(c); }
        public void RemoveClip(string name) { m_Animations.RemoveAll(c => c.name == name); states.Remove(name); }
        public int GetClipCount() => m_Animations.Count;
        public IEnumerator GetEnumerator() => m_Animations.Select(c => State(c.name)).ToList().GetEnumerator();
    }

    [Serializable]
    public struct Keyframe
    {
        public float time, value, inTangent, outTangent;
        public Keyframe(float time, float value) : this(time, value, 0, 0) { }
        public Keyframe(float time, float value, float inTangent, float outTangent) { this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent; }
    }

    [Serializable]
    public class AnimationCurve
    {
        [SerializeField] List<Keyframe> m_Curve = new List<Keyframe>();
        public WrapMode preWrapMode { get; set; } = WrapMode.ClampForever;
        public WrapMode postWrapMode { get; set; } = WrapMode.ClampForever;
        public AnimationCurve() { }
        public AnimationCurve(params Keyframe[] keys) { m_Curve = keys.OrderBy(k => k.time).ToList(); }
        public Keyframe[] keys { get => m_Curve.ToArray(); set => m_Curve = value.OrderBy(k => k.time).ToList(); }
        public int length => m_Curve.Count;
        public Keyframe this[int index] => m_Curve[index];
        public int AddKey(float time, float value) => AddKey(new Keyframe(time, value));
        /// <summary>
        /// A second key at an existing time is added here; Unity rejects it and returns -1.
        /// </summary>
        public int AddKey(Keyframe key) { m_Curve.Add(key); m_Curve = m_Curve.OrderBy(k => k.time).ToList(); return m_Curve.IndexOf(key); }
        public void RemoveKey(int index) => m_Curve.RemoveAt(index);
        public int MoveKey(int index, Keyframe key) { m_Curve.RemoveAt(index); return AddKey(key); }
        /// <summary>
        /// preWrapMode and postWrapMode are not used: outside the keys the curve always holds the
        /// end values, where Unity also loops or ping-pongs as they say.
        /// </summary>
        public float Evaluate(float t)
        {
            if (m_Curve.Count == 0) return 0;
            Keyframe a = m_Curve[0], b = m_Curve[m_Curve.Count - 1];
            if (m_Curve.Count == 1 || t <= a.time) return a.value;
            if (t >= b.time) return b.value;
            int i = m_Curve.FindIndex(k => k.time > t);
            a = m_Curve[i - 1]; b = m_Curve[i];
            float dt = b.time - a.time, s = (t - a.time) / dt, s2 = s * s, s3 = s2 * s;
            if (float.IsInfinity(a.outTangent) || float.IsInfinity(b.inTangent)) return a.value;
            return (2 * s3 - 3 * s2 + 1) * a.value + (s3 - 2 * s2 + s) * dt * a.outTangent + (-2 * s3 + 3 * s2) * b.value + (s3 - s2) * dt * b.inTangent;
        }
        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            float t = timeEnd == timeStart ? 0 : (valueEnd - valueStart) / (timeEnd - timeStart);
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0, t), new Keyframe(timeEnd, valueEnd, t, 0));
        }
        public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd) => new AnimationCurve(new Keyframe(timeStart, valueStart), new Keyframe(timeEnd, valueEnd));
        public static AnimationCurve Constant(float timeStart, float timeEnd, float value) => new AnimationCurve(new Keyframe(timeStart, value), new Keyframe(timeEnd, value));
    }
}
