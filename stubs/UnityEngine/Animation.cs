// Stand-in for the Unity engine: legacy Animation (clips have no keys here: a state plays for its clip's length, firing its clip's events, then stops).
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Animation : Behaviour, IEnumerable
    {
        readonly List<AnimationState> m_states = new List<AnimationState>();
        AnimationClip m_clip;

        public AnimationClip clip { get => m_clip; set => m_clip = value; }
        public WrapMode wrapMode { get; set; }
        public bool isPlaying => m_states.Any(s => s.playing);
        public bool IsPlaying(string name) => this[name].playing;

        /// <summary>
        /// An unknown name adds a new, empty state here; Unity returns null for it.
        /// </summary>
        public AnimationState this[string name]
        {
            get
            {
                var s = m_states.FirstOrDefault(x => x.name == name);
                if (s == null) m_states.Add(s = new AnimationState(m_clip != null && m_clip.name == name ? m_clip : new AnimationClip { name = name }, name, wrapMode));
                return s;
            }
        }
        public IEnumerator GetEnumerator() => m_states.ToList().GetEnumerator();

        AnimationState Default => m_clip != null ? this[m_clip.name] : m_states.FirstOrDefault();
        public bool Play() => Play(PlayMode.StopSameLayer);
        public bool Play(PlayMode mode)
        {
            var s = Default;
            if (s == null) return false;
            return Play(s.name, mode);
        }
        public bool Play(string animation) => Play(animation, PlayMode.StopSameLayer);
        /// <summary>
        /// Always true, even for an unknown name; Unity returns false then.
        /// </summary>
        public bool Play(string animation, PlayMode mode)
        {
            foreach (var s in m_states) s.Stop();
            this[animation].Start();
            return true;
        }
        public void Stop() { foreach (var s in m_states) s.Stop(); }

        // Called by the player loop after Update: fires the events that playback has passed.
        internal void Tick()
        {
            foreach (var s in m_states.ToList())
            {
                if (!s.m_pending) continue;
                float now = s.wrapMode == WrapMode.Loop || s.wrapMode == WrapMode.PingPong ? s.time : System.Math.Min(s.time, s.length);
                // Only the int parameter is sent, and a missing receiver is ignored; Unity can
                // also pass float, string, object or the event, and reports a missing receiver.
                foreach (var e in s.clip.m_events.ToList())
                    if (e.time <= now && e.time > s.m_fired || e.time == 0f && s.m_fired < 0f)
                        if (e.functionName != null) gameObject.SendMessage(e.functionName, e.intParameter, SendMessageOptions.DontRequireReceiver);
                s.m_fired = now;
                s.m_pending = s.playing;
            }
        }
    }

    public sealed class AnimationEvent
    {
        public float time { get; set; }
        public string functionName { get; set; }
        public int intParameter { get; set; }
    }

    public class AnimationState
    {
        float m_start = -1f, m_time;
        internal float m_fired = -1f;
        internal bool m_pending;
        internal AnimationState(AnimationClip clip, string name, WrapMode mode) { this.clip = clip; this.name = name; wrapMode = mode != WrapMode.Default ? mode : clip.wrapMode; }

        public AnimationClip clip { get; }
        public string name { get; set; }
        public bool enabled { get; set; }
        public float speed { get; set; } = 1f;
        public WrapMode wrapMode { get; set; }
        public float length => clip.length;
        public float time
        {
            get => m_start < 0f ? m_time : m_time + (Time.time - m_start) * speed;
            set { m_time = value; if (m_start >= 0f) m_start = Time.time; }
        }
        public float normalizedTime { get => length > 0f ? time / length : 0f; set => time = value * length; }
        internal bool playing => m_start >= 0f && (wrapMode == WrapMode.Loop || wrapMode == WrapMode.PingPong || (speed >= 0f ? time < length : time > 0f));
        internal void Start() { m_time = speed < 0f ? length : 0f; m_start = Time.time; enabled = true; m_fired = -1f; m_pending = true; }
        internal void Stop() { m_start = -1f; m_time = 0f; enabled = false; m_pending = false; }
    }

    public class AnimationClip : Object
    {
        public float length { get; set; }
        public WrapMode wrapMode { get; set; }
        internal readonly List<AnimationEvent> m_events = new List<AnimationEvent>();
        public void AddEvent(AnimationEvent evt) => m_events.Add(evt);
        public AnimationEvent[] events => m_events.ToArray();
    }

    public enum WrapMode { Default = 0, Loop = 2, PingPong = 4 }
    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

    public struct Keyframe
    {
        public float time, value, inTangent, outTangent;
        public Keyframe(float time, float value) { this.time = time; this.value = value; inTangent = outTangent = 0f; }
        public Keyframe(float time, float value, float inTangent, float outTangent) { this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent; }
    }

    public class AnimationCurve
    {
        public Keyframe[] keys { get; set; }
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys ?? new Keyframe[0]; }
        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            float t = (valueEnd - valueStart) / (timeEnd - timeStart);
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, t), new Keyframe(timeEnd, valueEnd, t, 0f));
        }
        // Cubic Hermite between neighbouring keys, clamped outside them.
        public float Evaluate(float time)
        {
            if (keys.Length == 0) return 0f;
            if (time <= keys[0].time) return keys[0].value;
            if (time >= keys[keys.Length - 1].time) return keys[keys.Length - 1].value;
            int i = 0;
            while (keys[i + 1].time < time) i++;
            Keyframe a = keys[i], b = keys[i + 1];
            float dt = b.time - a.time, t = (time - a.time) / dt, t2 = t * t, t3 = t2 * t;
            return (2 * t3 - 3 * t2 + 1) * a.value + (t3 - 2 * t2 + t) * dt * a.outTangent + (-2 * t3 + 3 * t2) * b.value + (t3 - t2) * dt * b.inTangent;
        }
    }
}
