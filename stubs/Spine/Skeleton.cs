// Stands in for the Spine runtime's data model: skeleton data read from a Spine JSON export (bones, events,
// animations with their durations and timed events), Skeleton and Bone poses, ExposedList, AtlasPage.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.Json;

namespace Spine
{
    public class ExposedList<T> : IEnumerable<T>
    {
        public T[] Items = new T[0];
        public int Count;

        public void Add(T item)
        {
            if (Count == Items.Length) Array.Resize(ref Items, Math.Max(4, Count * 2));
            Items[Count++] = item;
        }

        public void Clear() { Array.Clear(Items, 0, Count); Count = 0; }

        public IEnumerator<T> GetEnumerator() { for (int i = 0; i < Count; i++) yield return Items[i]; }
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class Animation
    {
        public const float DefaultDuration = 1f;
        public string name;
        public float duration;
        internal readonly List<Event> events = new List<Event>();
        public Animation(string name, float duration) { this.name = name; this.duration = duration; }
        public string Name => name;
        public float Duration { get => duration; set => duration = value; }
        public override string ToString() => name;
    }

    public class EventData
    {
        public string name;
        public EventData(string name) { this.name = name; }
        public string Name => name;
        public override string ToString() => name;
    }

    public class Event
    {
        public EventData data;
        public float time;
        public Event(float time, EventData data) { this.time = time; this.data = data; }
        public EventData Data => data;
        public float Time => time;
        public override string ToString() => data.name;
    }

    public class BoneData
    {
        public string name;
        public BoneData parent;
        public float x, y, rotation, scaleX = 1, scaleY = 1;
        public string Name => name;
    }

    public class SkeletonData
    {
        public string name;
        public ExposedList<BoneData> bones = new ExposedList<BoneData>();
        public ExposedList<EventData> events = new ExposedList<EventData>();
        public ExposedList<Animation> animations = new ExposedList<Animation>();
        public ExposedList<BoneData> Bones => bones;
        public ExposedList<EventData> Events => events;
        public ExposedList<Animation> Animations => animations;

        public Animation FindAnimation(string animationName) => Find(animations, animationName, a => a.name);
        public BoneData FindBone(string boneName) => Find(bones, boneName, b => b.name);
        public EventData FindEvent(string eventName) => Find(events, eventName, e => e.name);

        /// <summary>
        /// A null name gives null in this stub, unlike the Spine runtime, whose FindBone, FindEvent
        /// and FindAnimation throw ArgumentNullException.
        /// </summary>
        static T Find<T>(ExposedList<T> list, string name, Func<T, string> key) where T : class
        {
            foreach (T item in list) if (key(item) == name) return item;
            return null;
        }

        /// <summary>Reads a Spine JSON export: "bones", "events" and "animations" (duration = last key time).</summary>
        public static SkeletonData FromJson(string json, string name, float scale)
        {
            var data = new SkeletonData { name = name };
            using JsonDocument doc = JsonDocument.Parse(json);
            JsonElement root = doc.RootElement;
            if (root.TryGetProperty("bones", out JsonElement bones))
                foreach (JsonElement b in bones.EnumerateArray())
                    data.bones.Add(new BoneData
                    {
                        name = b.GetProperty("name").GetString(),
                        parent = b.TryGetProperty("parent", out JsonElement p) ? data.FindBone(p.GetString()) : null,
                        x = Num(b, "x", 0) * scale, y = Num(b, "y", 0) * scale, rotation = Num(b, "rotation", 0),
                        scaleX = Num(b, "scaleX", 1), scaleY = Num(b, "scaleY", 1),
                    });
            if (root.TryGetProperty("events", out JsonElement evs))
                foreach (JsonProperty e in evs.EnumerateObject())
                    data.events.Add(new EventData(e.Name));
            if (root.TryGetProperty("animations", out JsonElement anims))
                foreach (JsonProperty a in anims.EnumerateObject())
                {
                    var anim = new Animation(a.Name, LastTime(a.Value));
                    if (a.Value.TryGetProperty("events", out JsonElement keys))
                        foreach (JsonElement k in keys.EnumerateArray())
                        {
                            string en = k.GetProperty("name").GetString();
                            anim.events.Add(new Event(Num(k, "time", 0), data.FindEvent(en) ?? new EventData(en)));
                        }
                    data.animations.Add(anim);
                }
            return data;
        }

        static float Num(JsonElement o, string key, float def) => o.TryGetProperty(key, out JsonElement v) && v.ValueKind == JsonValueKind.Number ? v.GetSingle() : def;

        static float LastTime(JsonElement e)
        {
            float max = 0;
            if (e.ValueKind == JsonValueKind.Object)
                foreach (JsonProperty p in e.EnumerateObject())
                    max = Math.Max(max, p.Name == "time" && p.Value.ValueKind == JsonValueKind.Number ? p.Value.GetSingle() : LastTime(p.Value));
            else if (e.ValueKind == JsonValueKind.Array)
                foreach (JsonElement v in e.EnumerateArray()) max = Math.Max(max, LastTime(v));
            return max;
        }
    }

    public class Bone
    {
        public BoneData data;
        public Skeleton skeleton;
        public Bone parent;
        public float X, Y, Rotation, ScaleX, ScaleY;
        public Bone(BoneData data, Skeleton skeleton, Bone parent) { this.data = data; this.skeleton = skeleton; this.parent = parent; SetToSetupPose(); }
        public BoneData Data => data;
        public Skeleton Skeleton => skeleton;
        public void SetToSetupPose() { X = data.x; Y = data.y; Rotation = data.rotation; ScaleX = data.scaleX; ScaleY = data.scaleY; }
        public override string ToString() => data.name;
    }

    public class Skeleton
    {
        public SkeletonData data;
        public ExposedList<Bone> bones = new ExposedList<Bone>();
        public float A = 1;
        public bool FlipX, FlipY;

        public Skeleton(SkeletonData data)
        {
            this.data = data;
            foreach (BoneData bd in data.bones)
                bones.Add(new Bone(bd, this, bd.parent == null ? null : FindBone(bd.parent.name)));
        }

        public SkeletonData Data => data;
        public ExposedList<Bone> Bones => bones;

        /// <summary>
        /// A null name gives null here, where the Spine runtime throws ArgumentNullException.
        /// </summary>
        public Bone FindBone(string boneName)
        {
            foreach (Bone b in bones) if (b.data.name == boneName) return b;
            return null;
        }

        public void SetToSetupPose() { foreach (Bone b in bones) b.SetToSetupPose(); }
    }

    public class AtlasPage
    {
        public string name;
    }
}
