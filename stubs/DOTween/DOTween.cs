// 替身：DOTween（DG.Tweening）：补间在帧循环的模拟时间里插值并调用回调。
// 只含 src/ 用到的部分：补间与序列（Append、Join、AppendInterval、AppendCallback）、SetEase、SetUpdate、OnComplete、
// Play、PlayForward、Kill，以及 DOTween.To。补间创建后自动播放，在 FrameLoop.OnFrame 里推进，完成后自动销毁。
// 像 DOTween 的安全模式一样：目标（UnityEngine.Object）被销毁的补间静默终止；回调里的异常记入日志，不打断帧循环。
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening
{
    using DG.Tweening.Core;

    public delegate void TweenCallback();

    /// <summary>缓动曲线。除 Unset、Linear 外每族三个（In、Out、InOut），顺序同 DOTween。</summary>
    public enum Ease
    {
        Unset, Linear,
        InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic,
        InQuart, OutQuart, InOutQuart, InQuint, OutQuint, InOutQuint, InExpo, OutExpo, InOutExpo,
        InCirc, OutCirc, InOutCirc, InElastic, OutElastic, InOutElastic, InBack, OutBack, InOutBack,
        /// <summary>
        /// DOTween's Ease enum also has Flash, InFlash, OutFlash, InOutFlash and two internal
        /// values after InOutBounce. This stub has none of them.
        /// </summary>
        InBounce, OutBounce, InOutBounce,
    }

    public enum RotateMode { Fast, FastBeyond360, WorldAxisAdd, LocalAxisAdd }

    internal static class Easing
    {
        public static float Evaluate(Ease e, float t)
        {
            if (e == Ease.Unset) e = Ease.OutQuad;               // DOTween 的默认缓动
            if (e == Ease.Linear) return t;
            if (t <= 0f || t >= 1f) return t <= 0f ? 0f : 1f;
            int family = ((int)e - 2) / 3, kind = ((int)e - 2) % 3;
            switch (kind)
            {
                case 0: return In(family, t);
                case 1: return 1f - In(family, 1f - t);
                default: return t < 0.5f ? In(family, 2f * t) / 2f : 1f - In(family, 2f - 2f * t) / 2f;
            }
        }

        private static float In(int family, float t)
        {
            switch (family)
            {
                case 0: return 1f - Mathf.Cos(t * Mathf.PI / 2f);
                case 1: return t * t;
                case 2: return t * t * t;
                case 3: return t * t * t * t;
                case 4: return t * t * t * t * t;
                case 5: return t <= 0f ? 0f : Mathf.Pow(2f, 10f * (t - 1f));
                case 6: return 1f - Mathf.Sqrt(1f - t * t);
                case 7: return t <= 0f || t >= 1f ? t : -Mathf.Pow(2f, 10f * (t - 1f)) * Mathf.Sin((t - 1.075f) * 2f * Mathf.PI / 0.3f);
                case 8: return t * t * (2.70158f * t - 1.70158f);
                default: return 1f - BounceOut(1f - t);
            }
        }

        private static float BounceOut(float t)
        {
            if (t < 1f / 2.75f) return 7.5625f * t * t;
            if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
            if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
            t -= 2.625f / 2.75f; return 7.5625f * t * t + 0.984375f;
        }
    }

    /// <summary>补间与序列的共同基类。位置 position 从 0 走到 duration。</summary>
    public abstract class Tween
    {
        public object target;
        internal float duration, position;
        internal Ease ease;
        internal bool independentUpdate, started, completed, killed, failed, inSequence;
        internal TweenCallback onComplete;
        internal const float Epsilon = 1e-4f;

        protected Tween(Ease defaultEase) { ease = defaultEase; TweenManager.Add(this); }

        internal float EasedTime => duration <= 0f ? 1f : Easing.Evaluate(ease, Mathf.Clamp01(position / duration));

        /// <summary>走到 to（只向前），首次走时记下起始值，到终点时调用 OnComplete。</summary>
        internal void Goto(float to)
        {
            if (killed || failed) return;
            if (!started) { started = true; Startup(); }
            position = Mathf.Clamp(to, position, duration);
            if (duration - position < Epsilon) position = duration;   // 0.1 累加十次不足 1：视作已到终点
            Apply();
            if (!failed && !killed && position >= duration && !completed)
            {
                completed = true;
                Call(onComplete);
            }
        }

        internal abstract void Startup();
        internal abstract void Apply();

        internal virtual void DoKill() { killed = true; }

        internal static void Call(TweenCallback cb)
        {
            if (cb == null) return;
            try { cb(); }
            catch (Exception e) { Debug.LogWarning("DOTween: 补间回调里的异常已被接住 ► " + e); }
        }

        /// <summary>目标是已销毁的 Unity 对象（DOTween 的安全模式下，这样的补间被终止）。</summary>
        internal bool TargetDestroyed => target is UnityEngine.Object o && o == null;
    }

    /// <summary>把一个值从起始值补间到终值。起始值在补间（或它所在的序列走到它时）开始时读取。</summary>
    public class Tweener : Tween
    {
        private readonly Func<Action<float>> startup;   // 读起始值，返回“按进度设值”的函数
        private Action<float> setAt;

        internal Tweener(object target, float duration, Func<Action<float>> startup) : base(Ease.OutQuad)
        {
            this.target = target;
            this.duration = Math.Max(0f, duration);
            this.startup = startup;
        }

        internal static Tweener Create<T>(object target, DOGetter<T> getter, DOSetter<T> setter, T end, float duration, Func<T, T, float, T> lerp) =>
            new Tweener(target, duration, () =>
            {
                var start = getter();
                return p => setter(lerp(start, end, p));
            });

        internal override void Startup() => Safely(() => setAt = startup());
        internal override void Apply() => Safely(() => setAt(EasedTime));

        /// <summary>目标已销毁，或读写值时出错（如 DOTween 安全模式）：补间失效，不再设值，也不调 OnComplete。</summary>
        private void Safely(Action a)
        {
            if (failed) return;
            if (TargetDestroyed) { failed = true; return; }
            try { a(); }
            catch (Exception e) { failed = true; Debug.LogWarning("DOTween: 补间读写目标出错，已终止 ► " + e); }
        }
    }

    /// <summary>序列：按时间排好的补间、回调与间隔。默认缓动为 Linear。</summary>
    public sealed class Sequence : Tween
    {
        private sealed class Item { public float at; public Tween tween; public TweenCallback callback; }
        private readonly List<Item> items = new List<Item>();
        private float lastInsert, applied = -1f;

        internal Sequence() : base(Ease.Linear) { }

        public Sequence Append(Tween t) => Insert(duration, t);
        public Sequence Join(Tween t) => Insert(lastInsert, t);
        public Sequence AppendInterval(float interval) { lastInsert = duration; duration += Math.Max(0f, interval); return this; }
        public Sequence AppendCallback(TweenCallback callback) { Add(new Item { at = duration, callback = callback }); return this; }

        private Sequence Insert(float at, Tween t)
        {
            if (t == null || t.killed || t.inSequence || t == this) return this;
            t.inSequence = true;
            lastInsert = at;
            duration = Math.Max(duration, at + t.duration);
            Add(new Item { at = at, tween = t });
            return this;
        }

        private void Add(Item item)
        {
            int i = items.Count;
            while (i > 0 && items[i - 1].at > item.at) i--;
            items.Insert(i, item);
        }

        internal override void Startup() { }

        internal override void Apply()
        {
            float p = Math.Max(applied, duration <= 0f ? 0f : duration * EasedTime);
            for (int i = 0; i < items.Count && !killed; i++)
            {
                var it = items[i];
                if (it.callback != null) { if (it.at > applied && it.at <= p + Epsilon) Call(it.callback); }
                else if (p >= it.at && !it.tween.completed) it.tween.Goto(p - it.at);
            }
            applied = p;
        }

        internal override void DoKill()
        {
            base.DoKill();
            foreach (var it in items) if (it.tween != null) it.tween.DoKill();
        }
    }

    /// <summary>推进所有独立（不在序列里）的补间。</summary>
    internal static class TweenManager
    {
        private static readonly List<Tween> active = new List<Tween>();

        static TweenManager() { FrameLoop.OnFrame += Update; }

        internal static void Add(Tween t) => active.Add(t);

        private static void Update(float deltaTime, float unscaledDeltaTime)
        {
            foreach (var t in active.ToArray())
            {
                if (t.killed || t.inSequence) continue;
                float dt = t.independentUpdate ? unscaledDeltaTime : deltaTime;
                if (dt <= 0f) continue;                    // 如 DOTween：时间不走（timeScale 为 0）就不更新
                t.Goto(t.position + dt);
                if (t.completed || t.failed) t.DoKill();   // autoKill
            }
            active.RemoveAll(t => t.killed || t.inSequence);
        }

        internal static int KillAll()
        {
            int n = 0;
            foreach (var t in active.ToArray()) if (!t.killed && !t.inSequence) { t.DoKill(); n++; }
            active.Clear();
            return n;
        }
    }

    public static class DOTween
    {
        public static Sequence Sequence() => new Sequence();

        /// <summary>虚补间：把一个 float 从 startValue 补间到 endValue，每帧交给 setter。</summary>
        public static Tweener To(DOSetter<float> setter, float startValue, float endValue, float duration) =>
            new Tweener(null, duration, () => p => setter(Mathf.LerpUnclamped(startValue, endValue, p)));

        /// <summary>终止所有补间与序列（测试之间清场用），返回终止的个数。</summary>
        public static int KillAll() => TweenManager.KillAll();
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        /// <summary>isIndependentUpdate 为 true 时按不受 timeScale 影响的时间推进。</summary>
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { t.independentUpdate = isIndependentUpdate; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
    }

    public static class TweenExtensions
    {
        /// <summary>补间创建后即自动播放，这里没有暂停，所以 Play 只是原样返回。</summary>
        public static T Play<T>(this T t) where T : Tween => t;
        /// <summary>向前播放：补间本就只向前走；已完成或已终止的补间不受影响。</summary>
        public static void PlayForward(this Tween t) { }
        /// <summary>终止补间；complete 为 true 时先走到终点（调用回调与 OnComplete）。</summary>
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null || t.killed) return;
            if (complete) t.Goto(t.duration);
            t.DoKill();
        }
    }
}
