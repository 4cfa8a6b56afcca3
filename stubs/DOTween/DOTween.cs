// Stand-in for DOTween (DG.Tweening): tweens and sequences that run over the engine's frames,
// ticked once a frame after Update by Time.deltaTime. A tween reads its start value when it
// starts playing and lerps linearly to its end value; a tween whose target was destroyed is
// dropped silently (a sequence with it), as in DOTween's safe mode.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public static class DOTween
    {
        static readonly List<Tween> running = new List<Tween>();

        static DOTween()
        {
            Engine.PostUpdate += Tick;
            Engine.Resetting += () => running.Clear();
        }

        /// <summary>An empty sequence; it starts playing on the next tick, after it has been filled.</summary>
        public static Sequence Sequence()
        {
            var sequence = new Sequence();
            running.Add(sequence);
            return sequence;
        }

        /// <summary>Starts a standalone tweener now: it reads its start value and plays from the next tick.</summary>
        internal static void Play(Tweener tweener)
        {
            tweener.Start();
            running.Add(tweener);
        }

        /// <summary>A tween moved into a sequence is no longer played on its own.</summary>
        internal static void Unlist(Tween tween)
        {
            running.Remove(tween);
        }

        static void Tick()
        {
            float dt = Time.deltaTime;
            foreach (Tween tween in running.ToList())
            {
                if (!running.Contains(tween)) continue;
                if (tween.Run(dt) >= 0) running.Remove(tween);
            }
        }
    }

    public abstract class Tween
    {
        internal readonly UnityEngine.Object target;
        internal bool started;
        internal bool killed;

        internal Tween(UnityEngine.Object target)
        {
            this.target = target;
        }

        bool TargetLost
        {
            get { return !ReferenceEquals(target, null) && !target; }
        }

        /// <summary>
        /// Reads the start value. A tween whose target is missing (null) fails here and is killed,
        /// as in DOTween's safe mode, instead of throwing into the caller.
        /// </summary>
        internal void Start()
        {
            started = true;
            try
            {
                Begin();
            }
            catch (NullReferenceException)
            {
                killed = true;
            }
        }

        /// <summary>
        /// Plays dt seconds, starting first if needed. Returns the time left over once finished
        /// (or killed because the target is gone), else -1.
        /// </summary>
        internal float Run(float dt)
        {
            if (TargetLost) killed = true;
            if (killed) return 0f;
            if (!started) Start();
            if (killed) return 0f;
            return Advance(dt);
        }

        internal virtual void Restart()
        {
            started = false;
        }

        /// <summary>Stops the tween where it is; it is dropped on the next tick.</summary>
        public void Kill()
        {
            killed = true;
        }

        protected abstract void Begin();
        protected abstract float Advance(float dt);
    }

    public class Tweener : Tween
    {
        const float Tolerance = 1e-5f;
        readonly float duration;
        readonly Action begin;
        readonly Action<float> apply;
        float elapsed;

        /// <summary>
        /// begin reads the start value; apply sets the value for a progress from 0 to 1 (1 is the
        /// exact end value). Either may be null, as for a plain wait.
        /// </summary>
        internal Tweener(UnityEngine.Object target, float duration, Action begin, Action<float> apply) : base(target)
        {
            this.duration = duration;
            this.begin = begin;
            this.apply = apply;
        }

        internal override void Restart()
        {
            base.Restart();
            elapsed = 0f;
        }

        protected override void Begin()
        {
            elapsed = 0f;
            if (begin != null) begin();
        }

        protected override float Advance(float dt)
        {
            elapsed += dt;
            if (elapsed >= duration - Tolerance)
            {
                if (apply != null) apply(1f);
                return Math.Max(0f, elapsed - duration);
            }
            if (apply != null) apply(elapsed / duration);
            return -1f;
        }
    }

    public sealed class Sequence : Tween
    {
        readonly List<Tween> items = new List<Tween>();
        int index;

        internal Sequence() : base(null)
        {
        }

        /// <summary>Adds a tween to play after the previous items; it no longer plays on its own.</summary>
        public Sequence Append(Tween t)
        {
            if (t == null) return this;
            DOTween.Unlist(t);
            t.Restart();
            items.Add(t);
            return this;
        }

        /// <summary>The callback runs when the sequence reaches it.</summary>
        public Sequence AppendCallback(TweenCallback callback)
        {
            items.Add(new Tweener(null, 0f, () => Call(callback), null));
            return this;
        }

        public Sequence AppendInterval(float interval)
        {
            items.Add(new Tweener(null, interval, null, null));
            return this;
        }

        static void Call(TweenCallback callback)
        {
            if (callback == null) return;
            try
            {
                callback();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        protected override void Begin()
        {
            index = 0;
        }

        /// <summary>Runs the items in order; time left over by one goes on to the next.</summary>
        protected override float Advance(float dt)
        {
            float remaining = dt;
            while (index < items.Count)
            {
                Tween item = items[index];
                float left = item.Run(remaining);
                if (item.killed)
                {
                    killed = true;
                    return 0f;
                }
                if (left < 0) return -1f;
                remaining = left;
                index++;
            }
            return remaining;
        }
    }
}
