// Stand-in of the Spine runtime (namespace Spine, the 3.6/3.7 API), not its code: AnimationState
// and TrackEntry keep the time of each track's animation, written from Spine's documented
// behaviour. Nothing is posed or drawn. An animation lasts the length its SkeletonDataAsset lists
// (1 second when none is listed); a track's time goes on by the component's Update. Complete goes off
// each time an entry's animation reaches its end (each loop when looping; a finished non-looping entry
// stays current); an entry queued with AddAnimation starts when the one before it has played its delay
// (by default, to the end of its animation or of its loop in progress), and the one it replaces gets
// Interrupt, End and Dispose, the new one Start; SetAnimation replaces at once and drops the queue.
// An empty animation (SetEmptyAnimation) ends its track after its mix duration. No event keys are
// read, so the Event event never goes off.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Spine
{
    public class Animation
    {
        public Animation(string name, float duration) { Name = name; Duration = duration; }
        public string Name { get; }
        public float Duration { get; set; }
    }

    // A user event keyed in an animation.
    public class Event { }

    public class Attachment
    {
        public Attachment(string name) { Name = name; }
        public string Name { get; }
    }

    public class Slot
    {
        public Slot(string name) { Name = name; }
        public string Name { get; }
        public Attachment Attachment { get; set; }
    }

    public class Skeleton
    {
        readonly List<Slot> _slots;
        public Skeleton(IEnumerable<string> slotNames) { _slots = slotNames.Select(n => new Slot(n)).ToList(); }
        public bool FlipX { get; set; }
        public bool FlipY { get; set; }
        public Slot FindSlot(string slotName) => _slots.FirstOrDefault(s => s.Name == slotName);
    }

    public class TrackEntry
    {
        internal TrackEntry next;
        internal float trackEnd = float.MaxValue, wait;
        internal bool completedOnce;

        internal TrackEntry(int trackIndex, Animation animation, bool loop)
        {
            TrackIndex = trackIndex;
            Animation = animation;
            Loop = loop;
            AnimationEnd = animation.Duration;
        }

        public int TrackIndex { get; }
        public Animation Animation { get; }
        public bool Loop { get; set; }
        public float TimeScale { get; set; } = 1f;
        public float TrackTime { get; set; }
        public float AnimationStart { get; set; }
        public float AnimationEnd { get; set; }
        // For a queued entry: the time the entry before it plays before this one starts.
        public float Delay { get; set; }
        public event AnimationState.TrackEntryDelegate Complete;

        internal void OnComplete() => Complete?.Invoke(this);
        public override string ToString() => Animation.Name;
    }

    public class AnimationState
    {
        public delegate void TrackEntryDelegate(TrackEntry trackEntry);
        public delegate void TrackEntryEventDelegate(TrackEntry trackEntry, Spine.Event e);

        readonly Func<string, float> _duration;
        readonly List<TrackEntry> _tracks = new List<TrackEntry>();

        public event TrackEntryDelegate Start, Interrupt, End, Dispose, Complete;
        // The stand-in's data has no event keys, so this never goes off and keeps no handler.
        public event TrackEntryEventDelegate Event { add { } remove { } }

        /// <summary>An animation state over the animations whose lengths the function gives.</summary>
        public AnimationState(Func<string, float> duration) { _duration = duration; }

        public float TimeScale { get; set; } = 1f;

        public TrackEntry GetCurrent(int trackIndex) => trackIndex < _tracks.Count ? _tracks[trackIndex] : null;

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            var entry = new TrackEntry(trackIndex, new Animation(animationName, _duration(animationName)), loop);
            DisposeQueue(GetCurrent(trackIndex));
            SetCurrent(trackIndex, entry);
            return entry;
        }

        public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
        {
            var entry = new TrackEntry(trackIndex, new Animation(animationName, _duration(animationName)), loop);
            var last = GetCurrent(trackIndex);
            if (last == null)
            {
                entry.Delay = entry.wait = Math.Max(0f, delay);
                SetCurrent(trackIndex, entry);
                return entry;
            }
            while (last.next != null) last = last.next;
            last.next = entry;
            entry.Delay = delay > 0f ? delay : EndOf(last) + delay;
            return entry;
        }

        public TrackEntry SetEmptyAnimation(int trackIndex, float mixDuration)
        {
            var entry = SetAnimation(trackIndex, "<empty>", false);
            entry.Animation.Duration = entry.AnimationEnd = 0f;
            entry.trackEnd = mixDuration;
            return entry;
        }

        public void ClearTracks()
        {
            for (int i = 0; i < _tracks.Count; i++) ClearTrack(i);
        }

        void ClearTrack(int trackIndex)
        {
            var entry = GetCurrent(trackIndex);
            if (entry == null) return;
            DisposeQueue(entry);
            _tracks[trackIndex] = null;
            End?.Invoke(entry);
            Dispose?.Invoke(entry);
        }

        // Where the entry's animation ends: the end of the loop in progress when looping.
        static float EndOf(TrackEntry e)
        {
            float length = e.AnimationEnd - e.AnimationStart;
            if (length <= 0f) return e.TrackTime;
            return e.Loop ? length * (1 + (int)(e.TrackTime / length)) : Math.Max(length, e.TrackTime);
        }

        void DisposeQueue(TrackEntry entry)
        {
            for (var e = entry?.next; e != null; e = e.next) Dispose?.Invoke(e);
            if (entry != null) entry.next = null;
        }

        void SetCurrent(int trackIndex, TrackEntry entry)
        {
            while (_tracks.Count <= trackIndex) _tracks.Add(null);
            var old = _tracks[trackIndex];
            _tracks[trackIndex] = entry;
            if (old != null)
            {
                Interrupt?.Invoke(old);
                End?.Invoke(old);
                Dispose?.Invoke(old);
            }
            Start?.Invoke(entry);
        }

        /// <summary>Moves every track on by delta seconds (times the state's and each entry's TimeScale).</summary>
        public void Update(float delta)
        {
            for (int i = 0; i < _tracks.Count; i++)
            {
                var e = _tracks[i];
                if (e == null) continue;
                float d = delta * TimeScale * e.TimeScale;
                if (e.wait > 0f)
                {
                    e.wait -= d;
                    if (e.wait > 0f) continue;
                    d = -e.wait;
                    e.wait = 0f;
                }
                float before = e.TrackTime, length = e.AnimationEnd - e.AnimationStart;
                e.TrackTime += d;
                bool complete = e.Loop && length > 0f
                    ? (int)(e.TrackTime / length) > (int)(before / length)
                    : !e.completedOnce && e.TrackTime >= length;
                if (complete)
                {
                    e.completedOnce = true;
                    e.OnComplete();
                    Complete?.Invoke(e);
                    if (_tracks[i] != e) continue;
                }
                if (e.next != null && e.TrackTime >= e.next.Delay)
                {
                    var next = e.next;
                    e.next = null;
                    next.TrackTime = e.TrackTime - next.Delay;
                    SetCurrent(i, next);
                }
                else if (e.TrackTime >= e.trackEnd) ClearTrack(i);
            }
        }
    }
}
