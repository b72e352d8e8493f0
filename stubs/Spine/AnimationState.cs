// Stands in for the Spine runtime's AnimationState and TrackEntry: tracks play for their animation's duration,
// advanced by Update, firing Start / Interrupt / End / Complete and the animation's timed events.
using System;

namespace Spine
{
    public class AnimationStateData
    {
        public SkeletonData skeletonData;
        public float DefaultMix;
        public AnimationStateData(SkeletonData skeletonData) { this.skeletonData = skeletonData; }
        public SkeletonData SkeletonData => skeletonData;
    }

    public class TrackEntry
    {
        internal AnimationState state;
        internal float animationLast = -1;
        public int TrackIndex;
        public Animation Animation;
        public bool Loop;
        public float Delay, TrackTime, MixDuration, TimeScale = 1;
        public TrackEntry Next;
        public bool IsComplete => TrackTime >= Animation.Duration;
        public event AnimationState.TrackEntryDelegate Start, Interrupt, End, Dispose, Complete;
        public event AnimationState.TrackEntryEventDelegate Event;

        internal void Fire(int kind, Event e = null)
        {
            AnimationState.TrackEntryDelegate own = kind switch { 0 => Start, 1 => Interrupt, 2 => End, 3 => Dispose, _ => Complete };
            if (kind == 5) { Event?.Invoke(this, e); state.FireEvent(this, e); return; }
            own?.Invoke(this);
            state.Fire(kind, this);
        }

        public override string ToString() => Animation == null ? "<none>" : Animation.Name;
    }

    public class AnimationState
    {
        public delegate void TrackEntryDelegate(TrackEntry trackEntry);
        public delegate void TrackEntryEventDelegate(TrackEntry trackEntry, Event e);
        public event TrackEntryDelegate Start, Interrupt, End, Dispose, Complete;
        public event TrackEntryEventDelegate Event;

        static readonly Animation EmptyAnimation = new Animation("<empty>", 0);
        readonly AnimationStateData data;
        readonly ExposedList<TrackEntry> tracks = new ExposedList<TrackEntry>();
        public float TimeScale = 1;

        public AnimationState(AnimationStateData data) { this.data = data; }
        public AnimationStateData Data => data;
        public ExposedList<TrackEntry> Tracks => tracks;

        internal void Fire(int kind, TrackEntry entry)
        {
            (kind switch { 0 => Start, 1 => Interrupt, 2 => End, 3 => Dispose, _ => Complete })?.Invoke(entry);
        }

        internal void FireEvent(TrackEntry entry, Event e) => Event?.Invoke(entry, e);

        /// <summary>
        /// This stub fires timed events and Complete while Update advances a track, whereas the
        /// Spine runtime queues those from Apply(skeleton).
        /// </summary>
        public void Update(float delta)
        {
            delta *= TimeScale;
            for (int i = 0; i < tracks.Count; i++)
            {
                TrackEntry cur = tracks.Items[i];
                if (cur == null) continue;
                float d = delta * cur.TimeScale;
                if (cur.Delay > 0)
                {
                    cur.Delay -= d;
                    if (cur.Delay > 0) continue;
                    d = -cur.Delay;
                    cur.Delay = 0;
                }
                Advance(cur, d);
                TrackEntry next = cur.Next;
                if (GetCurrent(i) != cur || next == null || cur.TrackTime < next.Delay) continue;
                float over = cur.TrackTime - next.Delay;
                cur.Next = null;
                next.Delay = 0;
                tracks.Items[i] = next;
                cur.Fire(2);
                next.Fire(0);
                if (GetCurrent(i) == next) Advance(next, over);
            }
        }

        void Advance(TrackEntry entry, float d)
        {
            float last = entry.animationLast, now = entry.TrackTime + d, dur = entry.Animation.Duration;
            entry.TrackTime = now;
            entry.animationLast = now;
            int cycles = entry.Loop && dur > 0 ? (int)(now / dur) - (int)Math.Max(0, last / dur) : 0;
            int first = entry.Loop && dur > 0 ? (int)Math.Max(0, last / dur) : 0;
            for (int k = first; k <= first + cycles; k++)
            {
                float start = k * dur;
                foreach (Event e in entry.Animation.events)
                {
                    float t = start + e.Time;
                    if (t > last && t <= now) { entry.Fire(5, e); if (GetCurrent(entry.TrackIndex) != entry) return; }
                }
                float end = start + dur;
                if (end > last && end <= now) { entry.Fire(4); if (GetCurrent(entry.TrackIndex) != entry) return; }
            }
        }

        public TrackEntry GetCurrent(int trackIndex) => trackIndex < tracks.Count ? tracks.Items[trackIndex] : null;

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            // An animation name that the skeleton data lacks gives a new one-second animation in
            // this stub, unlike the Spine runtime, which throws ArgumentException.
            return SetAnimation(trackIndex, data.skeletonData.FindAnimation(animationName) ?? new Animation(animationName, Animation.DefaultDuration), loop);
        }

        public TrackEntry SetAnimation(int trackIndex, Animation animation, bool loop)
        {
            if (animation == null) throw new ArgumentNullException(nameof(animation));
            while (tracks.Count <= trackIndex) tracks.Add(null);
            TrackEntry cur = tracks.Items[trackIndex];
            if (cur != null)
            {
                DisposeNext(cur);
                tracks.Items[trackIndex] = null;
                // A replaced entry gets Interrupt and End at once in this stub; the Spine runtime
                // keeps it as the mix source and fires End only after the mix finishes.
                cur.Fire(1);
                cur.Fire(2);
            }
            TrackEntry entry = NewEntry(trackIndex, animation, loop);
            tracks.Items[trackIndex] = entry;
            entry.Fire(0);
            return entry;
        }

        public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
        {
            // As in SetAnimation, a missing name gives a one-second animation here rather than the
            // runtime's ArgumentException.
            return AddAnimation(trackIndex, data.skeletonData.FindAnimation(animationName) ?? new Animation(animationName, Animation.DefaultDuration), loop, delay);
        }

        public TrackEntry AddAnimation(int trackIndex, Animation animation, bool loop, float delay)
        {
            TrackEntry last = GetCurrent(trackIndex);
            if (last == null)
            {
                TrackEntry first = SetAnimation(trackIndex, animation, loop);
                first.Delay = delay;
                return first;
            }
            while (last.Next != null) last = last.Next;
            if (delay <= 0)
            {
                float dur = last.Animation.Duration;
                delay += dur == 0 ? last.TrackTime : last.Loop ? dur * (1 + (int)(last.TrackTime / dur)) : Math.Max(dur, last.TrackTime);
            }
            TrackEntry entry = NewEntry(trackIndex, animation, loop);
            entry.Delay = delay;
            last.Next = entry;
            return entry;
        }

        public TrackEntry SetEmptyAnimation(int trackIndex, float mixDuration)
        {
            TrackEntry entry = SetAnimation(trackIndex, EmptyAnimation, false);
            entry.MixDuration = mixDuration;
            return entry;
        }

        public void ClearTrack(int trackIndex)
        {
            TrackEntry cur = GetCurrent(trackIndex);
            if (cur == null) return;
            DisposeNext(cur);
            tracks.Items[trackIndex] = null;
            cur.Fire(2);
        }

        public void ClearTracks()
        {
            for (int i = 0; i < tracks.Count; i++) ClearTrack(i);
            tracks.Clear();
        }

        void DisposeNext(TrackEntry entry)
        {
            for (TrackEntry next = entry.Next; next != null; next = next.Next) next.Fire(3);
            entry.Next = null;
        }

        TrackEntry NewEntry(int trackIndex, Animation animation, bool loop)
        {
            return new TrackEntry { state = this, TrackIndex = trackIndex, Animation = animation, Loop = loop, MixDuration = data.DefaultMix };
        }
    }
}
