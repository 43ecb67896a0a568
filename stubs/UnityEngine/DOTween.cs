// Stand-in of the DOTween plug-in: the tween and sequence calls the game makes, animating the real
// values over scaled time (or unscaled with SetUpdate(true)); a tween whose target is destroyed is
// killed, as DOTween's safe mode does.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    public abstract class Tween
    {
        internal float duration, elapsed;
        internal int loops = 1;
        internal bool unscaled, active = true;
        internal UnityEngine.Object target;
        internal TweenCallback onComplete, onUpdate;

        internal Tween() { PlayerLoop.tweens.Add(this); }

        internal virtual bool TargetGone => !(target is null) && target == null;

        internal void Update()
        {
            if (!active) return;
            if (TargetGone) { active = false; return; }
            float before = elapsed;
            elapsed += unscaled ? PlayerLoop.FrameTime : Time.deltaTime;
            bool done = loops >= 0 && elapsed >= duration * loops;
            bool wrapped = !done && duration > 0 && (int)(elapsed / duration) > (int)(before / duration);
            Goto(done ? duration : duration <= 0 ? 0 : elapsed % duration, wrapped);
            onUpdate?.Invoke();
            if (done) { active = false; onComplete?.Invoke(); }
        }

        /// <summary>Sets the values at time t of the loop; wrapped says a loop just ended before t.</summary>
        internal abstract void Goto(float t, bool wrapped);

        /// <summary>
        /// The complete flag is ignored here; DOTween given true first jumps the tween to its end
        /// and fires OnComplete.
        /// </summary>
        public void Kill(bool complete = false) => active = false;

        public bool IsPlaying() => active;
    }

    public class Tweener : Tween
    {
        readonly Func<Action<float>> begin;
        Action<float> apply;

        internal Tweener(UnityEngine.Object target, float duration, Func<Action<float>> begin)
        {
            this.target = target;
            this.duration = duration;
            this.begin = begin;
        }

        internal override void Goto(float t, bool wrapped)
        {
            apply ??= begin();
            if (wrapped && t < duration) apply(1);
            apply(duration <= 0 ? 1 : t / duration);
        }
    }

    public sealed class Sequence : Tween
    {
        readonly List<(float start, Tween tween)> items = new List<(float, Tween)>();

        internal override bool TargetGone => items.Any(i => i.tween.TargetGone);

        public Sequence Append(Tween t)
        {
            PlayerLoop.tweens.Remove(t);
            items.Add((duration, t));
            duration += t.duration;
            return this;
        }

        public Sequence AppendInterval(float interval) { duration += interval; return this; }

        internal override void Goto(float t, bool wrapped)
        {
            if (wrapped) Goto(duration, false);
            // Members are moved only through Goto, so their own OnUpdate and OnComplete never run
            // here, while DOTween fires them within a Sequence.
            foreach (var (start, tween) in items)
                if (t >= start) tween.Goto(Math.Min(t - start, tween.duration), false);
        }
    }

    public static class DOTween
    {
        public static Sequence Sequence() => new Sequence();

        public static Tweener To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration) =>
            new Tweener(null, duration, () => { int from = getter(); return k => setter((int)Math.Round(from + (endValue - from) * k)); });
    }

    public static class TweenSettingsExtensions
    {
        public static T SetLoops<T>(this T t, int loops) where T : Tween { t.loops = loops; return t; }
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { t.unscaled = isIndependentUpdate; return t; }
        public static T SetAutoKill<T>(this T t) where T : Tween => t;
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { t.onUpdate = action; return t; }
        public static T Play<T>(this T t) where T : Tween => t;
    }

    public static class ShortcutExtensions
    {
        static Tweener Fade(UnityEngine.Object target, Func<float> get, Action<float> set, float end, float duration) =>
            new Tweener(target, duration, () => { float from = get(); return k => set(from + (end - from) * k); });

        static Tweener Move(Transform t, float duration, Func<Vector3, float, Vector3> at) =>
            new Tweener(t, duration, () => { Vector3 from = t.localPosition; return k => t.localPosition = at(from, k); });

        public static Tweener DOFade(this CanvasGroup cg, float end, float duration) => Fade(cg, () => cg.alpha, a => cg.alpha = a, end, duration);

        public static Tweener DOFade(this Graphic g, float end, float duration) =>
            Fade(g, () => g.color.a, a => g.color = new Color(g.color.r, g.color.g, g.color.b, a), end, duration);

        public static Tweener DOColor(this Graphic g, Color end, float duration) =>
            new Tweener(g, duration, () => { Color from = g.color; return k => g.color = Color.Lerp(from, end, k); });

        public static Tweener DOLocalMove(this Transform t, Vector3 end, float duration) => Move(t, duration, (from, k) => Vector3.Lerp(from, end, k));

        public static Tweener DOLocalMoveY(this Transform t, float end, float duration) =>
            Move(t, duration, (from, k) => new Vector3(from.x, from.y + (end - from.y) * k, from.z));

        public static Tweener DOScale(this Transform t, Vector3 end, float duration) =>
            new Tweener(t, duration, () => { Vector3 from = t.localScale; return k => t.localScale = Vector3.Lerp(from, end, k); });

        /// <summary>Shakes the scale by punch, vibrato times, dying out, and ends where it began.</summary>
        public static Tweener DOPunchScale(this Transform t, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1) =>
            new Tweener(t, duration, () =>
            {
                // The elasticity argument is ignored here; in DOTween it sets how far the shake
                // swings back past the starting scale.
                Vector3 from = t.localScale;
                return k => t.localScale = from + punch * (MathF.Sin(k * MathF.PI * vibrato) * (1 - k));
            });

        public static Sequence DOLocalJump(this Transform t, Vector3 end, float jumpPower, int numJumps, float duration) =>
            DOTween.Sequence().Append(Move(t, duration, (from, k) =>
                Vector3.Lerp(from, end, k) + Vector3.up * (jumpPower * MathF.Abs(MathF.Sin(k * MathF.PI * numJumps)))));

        public static void DOKill(this Component target)
        {
            foreach (var t in PlayerLoop.tweens.Where(t => ReferenceEquals(t.target, target))) t.Kill();
        }
    }
}
