// Stand-in of the DOTween plug-in (DG.Tweening) and of its UI module: tweens interpolate over scaled
// time once a frame (Player.OnFrameUpdate), with eases, loops (Restart, Yoyo), callbacks, Kill and
// sequences. Start values are taken on a tween's first update; a tween whose target was destroyed
// stops silently, and an exception in a callback is logged like DOTween's safe mode does.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    /// <summary>
    /// TweenManager moves the tweens: its static constructor subscribes to Player.OnFrameUpdate,
    /// and each frame it advances every active top-level tween by Time.deltaTime, then drops
    /// finished or sequenced ones. Goto turns a time counted over all loops into a loop index and a
    /// local time, and Apply renders that. A Tweener reads its start value on its first Apply and
    /// lerps from it to the end value. A Sequence sweeps its timeline, rendering the children it
    /// crosses in the order of travel and firing their callbacks. Append places each child after
    /// the earlier ones, so a sequence's duration is the sum of their spans. The manager clears its
    /// list when Time.frameCount goes backward.
    /// </summary>
    public delegate void TweenCallback();
    /// <summary>
    /// Only four eases exist in this stub, while DOTween's Ease also has cubic, elastic, bounce and
    /// other curves.
    /// </summary>
    public enum Ease { Linear, InQuad, OutQuad, InOutQuad }
    public enum LoopType { Restart, Yoyo }
    /// <summary>
    /// Only Fast exists in this stub, while DOTween also has FastBeyond360, WorldAxisAdd and
    /// LocalAxisAdd.
    /// </summary>
    public enum RotateMode { Fast }

    public abstract class Tween
    {
        internal object target;
        internal float duration;          // one loop
        internal int loops = 1;           // -1: for ever
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad; // DOTween's default ease for tweeners
        internal TweenCallback onComplete, onUpdate;
        internal float elapsed;           // over all loops
        internal bool started, active = true, completeFired;
        internal Sequence owner;          // set once the tween is appended to a sequence
        internal float offset;            // start time inside the owner

        internal float FullDuration => loops < 0 ? float.PositiveInfinity : duration * loops;
        // Length on a sequence's timeline: a nested endless loop counts once.
        internal float SpanInSequence => duration * Math.Max(1, loops);
        internal virtual bool TargetGone => target is UnityEngine.Object o && o == null;

        /// <summary>Renders the state at a time counted over all loops.</summary>
        internal void Goto(float t)
        {
            int loop; float local;
            int lastLoop = loops < 0 ? int.MaxValue : Math.Max(1, loops) - 1;
            if (duration <= 0) { loop = loops < 0 ? 0 : lastLoop; local = 0; }
            else if (t >= FullDuration) { loop = lastLoop; local = duration; }
            else { loop = (int)Math.Floor(t / duration); local = t - loop * duration; }
            Apply(loop, local);
        }

        internal abstract void Apply(int loop, float local);

        internal bool Backward(int loop) => loopType == LoopType.Yoyo && loop % 2 == 1;

        internal static float Eval(Ease e, float t)
        {
            switch (e)
            {
                case Ease.InQuad: return t * t;
                case Ease.OutQuad: return t * (2 - t);
                case Ease.InOutQuad: return t < 0.5f ? 2 * t * t : -1 + (4 - 2 * t) * t;
                default: return t;
            }
        }

        internal static void Fire(TweenCallback cb)
        {
            if (cb == null) return;
            try { cb(); } catch (Exception e) { Debug.LogException(e); }
        }

        /// <summary>Advances a running top-level tween by one frame.</summary>
        internal void Update(float dt)
        {
            if (TargetGone) { active = false; return; }
            elapsed += dt;
            bool done = loops >= 0 && elapsed >= FullDuration - 1e-4f; // sums of frame times drift a little
            if (done) elapsed = FullDuration;
            Goto(elapsed);
            Fire(onUpdate);
            if (done) { active = false; completeFired = true; Fire(onComplete); }
        }

        internal void Kill(bool complete)
        {
            if (!active) return;
            active = false;
            if (!complete || TargetGone) return;
            // An endless tween completes at the end of its current loop.
            if (loops < 0) Apply(duration > 0 ? (int)Math.Floor(elapsed / duration) : 0, duration);
            else Goto(FullDuration);
            completeFired = true;
            Fire(onComplete);
        }
    }

    /// <summary>A tween of one value (Vector3; one-number tweens use x).</summary>
    public class Tweener : Tween
    {
        internal Func<Vector3> get;
        internal Action<Vector3> set;
        internal Vector3 from, to;
        internal bool snapping, shortestAngles;

        internal override void Apply(int loop, float local)
        {
            if (!started)
            {
                started = true;
                from = get();
                if (shortestAngles) to = from + new Vector3(Wrap180(to.x - from.x), Wrap180(to.y - from.y), Wrap180(to.z - from.z));
            }
            float f = duration <= 0 ? 1 : Mathf.Clamp01(local / duration);
            if (Backward(loop)) f = 1 - f;
            var v = Vector3.LerpUnclamped(from, to, Eval(ease, f));
            if (snapping) v = new Vector3(Mathf.Round(v.x), Mathf.Round(v.y), Mathf.Round(v.z));
            set(v);
        }

        static float Wrap180(float a) => a - 360f * (float)Math.Round(a / 360f);
    }

    /// <summary>Tweens placed one after another on a timeline.</summary>
    public sealed class Sequence : Tween
    {
        internal readonly List<Tween> children = new List<Tween>();
        int curLoop;
        float curPos;

        internal Sequence() { ease = Ease.Linear; }

        internal override bool TargetGone => children.Exists(c => c.TargetGone);

        internal override void Apply(int loop, float local)
        {
            if (!started) { started = true; curLoop = 0; curPos = 0; }
            while (curLoop < loop)
            {
                float end = Backward(curLoop) ? 0 : duration;
                Sweep(curPos, end);
                curLoop++;
                if (loopType == LoopType.Restart) { Sweep(duration, 0); curPos = 0; } // rewind, last child first
                else curPos = end;
            }
            float p = duration <= 0 ? duration : duration * Eval(ease, Mathf.Clamp01(local / duration));
            if (Backward(loop)) p = duration - p;
            Sweep(curPos, p);
            curPos = p;
        }

        // Moves the timeline from a to b, rendering the children it crosses in the order of travel.
        void Sweep(float a, float b)
        {
            bool forward = b >= a;
            for (int k = 0; k < children.Count; k++)
            {
                var c = children[forward ? k : children.Count - 1 - k];
                float lo = Math.Min(a, b), hi = Math.Max(a, b), span = c.SpanInSequence;
                if (!c.active || c.offset > hi || c.offset + span < lo || (!forward && !c.started)) continue;
                float t = Mathf.Clamp(b - c.offset, 0, span);
                c.Goto(t);
                Fire(c.onUpdate);
                if (t >= span && !c.completeFired) { c.completeFired = true; Fire(c.onComplete); }
                else if (t < span) c.completeFired = false;
            }
        }

        internal void Add(Tween t)
        {
            t.owner = this;
            t.offset = duration;
            children.Add(t);
            duration += t.SpanInSequence;
        }
    }

    internal static class TweenManager
    {
        static readonly List<Tween> running = new List<Tween>();
        static int lastFrame;

        static TweenManager() { Player.OnFrameUpdate += Update; }

        internal static T Add<T>(T t) where T : Tween
        {
            CheckReset();
            running.Add(t);
            return t;
        }

        // Player.Reset sets the loop's clock back to zero: tweens of the previous run are dropped.
        static void CheckReset()
        {
            if (Time.frameCount < lastFrame) running.Clear();
            lastFrame = Time.frameCount;
        }

        static void Update()
        {
            CheckReset();
            float dt = Time.deltaTime;
            foreach (var t in running.ToArray())
                if (t.active && t.owner == null) t.Update(dt);
            running.RemoveAll(t => !t.active || t.owner != null);
        }

        internal static int KillTarget(object target, bool complete)
        {
            int n = 0;
            foreach (var t in running.ToArray())
                if (t.active && t.owner == null && ReferenceEquals(t.target, target)) { t.Kill(complete); n++; }
            running.RemoveAll(t => !t.active);
            return n;
        }

        internal static Tweener To(object target, Func<Vector3> get, Action<Vector3> set, Vector3 end, float duration)
            => Add(new Tweener { target = target, get = get, set = set, to = end, duration = duration });
    }

    public static class DOTween
    {
        public static Sequence Sequence() => TweenManager.Add(new Sequence());
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
            => TweenManager.To(target, () => target.localScale, v => target.localScale = v, endValue, duration);
        public static Tweener DOScale(this Transform target, float endValue, float duration)
            => DOScale(target, new Vector3(endValue, endValue, endValue), duration);
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            var t = TweenManager.To(target, () => target.position, v => target.position = v, endValue, duration);
            t.snapping = snapping;
            return t;
        }
        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            var t = TweenManager.To(target, () => target.localPosition, v => target.localPosition = v, endValue, duration);
            t.snapping = snapping;
            return t;
        }
        // Fast: each angle turns the short way round; angles are kept in [0, 360) like Unity reports them.
        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            var t = TweenManager.To(target, () => target.localEulerAngles,
                v => target.localEulerAngles = new Vector3(Wrap360(v.x), Wrap360(v.y), Wrap360(v.z)), endValue, duration);
            t.shortestAngles = true;
            return t;
        }
        /// <summary>Kills the running tweens whose target is this component; returns how many.</summary>
        public static int DOKill(this Component target, bool complete = false) => TweenManager.KillTarget(target, complete);

        static float Wrap360(float a) { a %= 360f; if (a < 0) a += 360f; return a < 359.9999f ? a : 0; }
    }

    public static class DOTweenModuleUI
    {
        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            var t = TweenManager.To(target, () => new Vector3(target.anchoredPosition.x, 0, 0),
                v => target.anchoredPosition = new Vector2(v.x, target.anchoredPosition.y), new Vector3(endValue, 0, 0), duration);
            t.snapping = snapping;
            return t;
        }
        public static Tweener DOFade(this Image target, float endValue, float duration)
            => TweenManager.To(target, () => new Vector3(target.color.a, 0, 0),
                v => { var c = target.color; c.a = v.x; target.color = c; }, new Vector3(endValue, 0, 0), duration);
    }

    public static class TweenSettingsExtensions
    {
        public static Sequence Append(this Sequence s, Tween t)
        {
            if (t == null || t.owner != null) return s;
            s.Add(t);
            return s;
        }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { t.onUpdate = action; return t; }
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetLoops<T>(this T t, int loops) where T : Tween => SetLoops(t, loops, LoopType.Restart);
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            if (t.owner != null) { Debug.LogWarning("DOTween: SetLoops on a tween already inside a Sequence is ignored"); return t; }
            t.loops = loops < 0 ? -1 : Math.Max(1, loops);
            t.loopType = loopType;
            return t;
        }
    }

    public static class TweenExtensions
    {
        public static bool IsActive(this Tween t) => t != null && t.active;
        /// <summary>
        /// Tweens here cannot be paused, so this gives the same as IsActive, unlike DOTween, where
        /// an active but paused tween is not playing.
        /// </summary>
        public static bool IsPlaying(this Tween t) => t != null && t.active;
        public static void Kill(this Tween t, bool complete = false) { t?.Kill(complete); }
    }
}
