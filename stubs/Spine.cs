// Stand-in for the skeletal-animation runtime (Spine, Spine.Unity). The placeholder art is a
// SkeletonDataAsset that lists each animation's length, its named events with their times, and
// the skins. Tracks advance by frame time x timeScale, fire their events as their times pass
// (every loop), Complete at each loop's end (once for a non-looping entry, which then holds) and
// Interrupt when another animation replaces them. Nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Spine
{
    public class EventData
    {
        public string Name { get; private set; }
        public float Time { get; private set; }
        public EventData(string name, float time) { Name = name; Time = time; }
    }

    public class Event
    {
        public EventData Data { get; private set; }
        public Event(EventData data) { Data = data; }
    }

    public class Animation
    {
        public string Name { get; private set; }
        public float Duration { get; private set; }
        internal readonly List<EventData> events = new List<EventData>();
        public Animation(string name, float duration) { Name = name; Duration = duration; }
    }

    public class Skin
    {
        public string Name { get; private set; }
        public Skin(string name) { Name = name; }
    }

    public class TrackEntry
    {
        public Animation Animation { get; internal set; }
        internal bool Loop, held;
        internal float TrackTime;
        public event AnimationState.TrackEntryDelegate Complete;
        public event AnimationState.TrackEntryDelegate Interrupt;
        public event AnimationState.TrackEntryEventDelegate Event;

        internal void OnComplete() { Complete?.Invoke(this); }
        internal void OnInterrupt() { Interrupt?.Invoke(this); }
        internal void OnEvent(Event e) { Event?.Invoke(this, e); }
    }

    public class AnimationState
    {
        public delegate void TrackEntryDelegate(TrackEntry trackEntry);
        public delegate void TrackEntryEventDelegate(TrackEntry trackEntry, Event e);

        readonly Spine.Unity.SkeletonDataAsset data;
        readonly Dictionary<int, TrackEntry> tracks = new Dictionary<int, TrackEntry>();

        /// <summary>Fired for the events of every entry of this state.</summary>
        public event TrackEntryEventDelegate Event;

        public AnimationState(Spine.Unity.SkeletonDataAsset data) { this.data = data; }

        public TrackEntry GetCurrent(int trackIndex)
        {
            return tracks.TryGetValue(trackIndex, out var entry) ? entry : null;
        }

        /// <summary>Throws for an animation the skeleton data doesn't have, as the runtime does.</summary>
        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            var animation = data == null ? null : data.FindAnimation(animationName);
            if (animation == null) throw new ArgumentException("Animation not found: " + animationName, nameof(animationName));
            var old = GetCurrent(trackIndex);
            var entry = new TrackEntry { Animation = animation, Loop = loop };
            tracks[trackIndex] = entry;
            if (old != null) old.OnInterrupt();
            return entry;
        }

        public void Update(float delta)
        {
            foreach (var track in new List<int>(tracks.Keys))
            {
                var entry = tracks[track];
                if (entry.held || delta <= 0f) continue;
                float from = entry.TrackTime, to = from + delta, length = entry.Animation.Duration;
                while (true)
                {
                    float end = Math.Min(to, length);
                    foreach (var ev in entry.Animation.events)
                    {
                        if (ev.Time <= from || ev.Time > end) continue;
                        var e = new Event(ev);
                        entry.OnEvent(e);
                        Event?.Invoke(entry, e);
                        if (GetCurrent(track) != entry) break;
                    }
                    if (GetCurrent(track) != entry) break;
                    if (to < length)
                    {
                        entry.TrackTime = to;
                        break;
                    }
                    entry.OnComplete();
                    if (GetCurrent(track) != entry) break;
                    if (!entry.Loop || length <= 0f)
                    {
                        entry.TrackTime = length;
                        entry.held = true;
                        break;
                    }
                    to -= length;
                    from = 0f;
                }
            }
        }
    }

    public class Skeleton
    {
        readonly Spine.Unity.SkeletonDataAsset data;
        Color color = Color.white;
        public Skin Skin { get; private set; }

        public Skeleton(Spine.Unity.SkeletonDataAsset data)
        {
            this.data = data;
            // The skin starts as the first listed skin name, or "default" when none is listed; in
            // Spine a new Skeleton has no skin set until SetSkin is called.
            Skin = new Skin(data != null && data.Skins.Count > 0 ? data.Skins[0] : "default");
        }

        public void SetColor(Color c) { color = c; }
        public Color GetColor() { return color; }

        public void SetSkin(string skinName)
        {
            if (data == null || !data.Skins.Contains(skinName)) throw new ArgumentException("Skin not found: " + skinName, nameof(skinName));
            Skin = new Skin(skinName);
        }

        /// <summary>
        /// This does nothing here, whereas Spine resets every slot to its setup pose.
        /// </summary>
        public void SetSlotsToSetupPose() { }
    }
}

namespace Spine.Unity
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SpineAnimation : Attribute
    {
        /// <summary>
        /// The arguments are ignored here; in Spine.Unity they filter and locate the animation
        /// names offered in the inspector.
        /// </summary>
        public SpineAnimation(string startsWith = "", string dataField = "") { }
    }

    /// <summary>Placeholder skeleton data: animation lengths, their events, and skin names.</summary>
    public class SkeletonDataAsset : ScriptableObject
    {
        readonly List<Animation> animations = new List<Animation>();
        public readonly List<string> Skins = new List<string>();

        /// <summary>Adds an animation; events are given as name, time pairs.</summary>
        public SkeletonDataAsset Add(string animationName, float duration, params object[] events)
        {
            var animation = new Animation(animationName, duration);
            for (int i = 0; i + 1 < events.Length; i += 2)
            {
                animation.events.Add(new EventData((string)events[i], Convert.ToSingle(events[i + 1])));
            }
            animations.Add(animation);
            return this;
        }

        public Animation FindAnimation(string animationName)
        {
            return animations.Find(a => a.Name == animationName);
        }
    }

    public class SkeletonAnimation : MonoBehaviour
    {
        public SkeletonDataAsset skeletonDataAsset;
        [SerializeField] string _animationName;
        public bool loop;
        public float timeScale = 1f;
        [NonSerialized] AnimationState _state;
        [NonSerialized] Skeleton _skeleton;

        public AnimationState state { get { Initialize(); return _state; } }
        public Skeleton skeleton { get { Initialize(); return _skeleton; } }

        public string AnimationName
        {
            get
            {
                var entry = _state == null ? null : _state.GetCurrent(0);
                return entry == null ? _animationName : entry.Animation.Name;
            }
            set
            {
                _animationName = value;
                // A null or empty name throws here, because no animation has that name, while
                // Spine.Unity clears track 0 in that case.
                if (_state != null) _state.SetAnimation(0, value, loop);
            }
        }

        void Awake() { Initialize(); }

        void Initialize()
        {
            if (_state != null) return;
            _state = new AnimationState(skeletonDataAsset);
            _skeleton = new Skeleton(skeletonDataAsset);
            if (!string.IsNullOrEmpty(_animationName)) _state.SetAnimation(0, _animationName, loop);
        }

        void Update()
        {
            if (_state != null) _state.Update(Time.deltaTime * timeScale);
        }
    }
}
