// A small working replacement for DOTween: tweens, sequences, eases, kills by target, and the shortcut
// extensions the game calls. A hidden updater on a DontDestroyOnLoad object advances every tween each frame.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public enum Ease
    {
        OutQuad,
        OutCubic,
        Flash,
    }

    public abstract class Tween
    {
        public bool active = true;
        public bool playedOnce;
        public float position;
        internal object target;
        internal float duration;
        internal Ease ease = Ease.OutQuad;
        internal float overshoot;
        bool _complete;

        public bool IsComplete() => _complete;
        public int CompletedLoops() => _complete ? 1 : 0;

        public Tween SetEase(Ease ease) => SetEase(ease, 0f, 0f);

        public Tween SetEase(Ease ease, float overshoot, float period)
        {
            this.ease = ease;
            this.overshoot = overshoot;
            return this;
        }

        public Tween SetTarget(object target)
        {
            this.target = target;
            return this;
        }

        // Returns false once the tween has finished.
        internal bool Advance(float deltaTime)
        {
            if (!Alive()) return false;
            if (!playedOnce)
            {
                playedOnce = true;
                Begin();
            }
            position = Math.Min(position + deltaTime, duration);
            Apply(duration > 0 ? Eased(position / duration) : 1f);
            if (position < duration) return true;
            _complete = true;
            return false;
        }

        internal void Complete()
        {
            if (!Alive()) return;
            if (!playedOnce) Begin();
            playedOnce = true;
            position = duration;
            Apply(1f);
            _complete = true;
        }

        internal float Eased(float t)
        {
            switch (ease)
            {
                case Ease.OutCubic: return 1f - (1f - t) * (1f - t) * (1f - t);
                // Blinks between start and end overshoot times: an odd count ends at the end value.
                case Ease.Flash:
                    if (overshoot <= 0) return t;
                    float blinks = t * overshoot;
                    float part = blinks - MathF.Floor(blinks);
                    return (int)MathF.Floor(blinks) % 2 == 0 ? part : 1f - part;
                default: return 1f - (1f - t) * (1f - t);
            }
        }

        internal abstract bool Alive();
        internal abstract void Begin();
        internal abstract void Apply(float t);
    }

    public sealed class Tweener<T> : Tween
    {
        readonly UnityEngine.Object _owner;
        readonly Func<T> _getter;
        readonly Action<T> _setter;
        readonly T _end;
        readonly Func<T, T, float, T> _lerp;
        T _start;

        internal Tweener(UnityEngine.Object owner, Func<T> getter, Action<T> setter, T end, float duration, Func<T, T, float, T> lerp)
        {
            _owner = owner;
            _getter = getter;
            _setter = setter;
            _end = end;
            _lerp = lerp;
            this.duration = duration;
            target = owner;
        }

        internal override bool Alive() => _owner;
        internal override void Begin() => _start = _getter();
        internal override void Apply(float t) => _setter(_lerp(_start, _end, t));
    }

    public sealed class Sequence : Tween
    {
        readonly List<Tween> _tweens = new List<Tween>();

        public Sequence Join(Tween tween)
        {
            DOTween.Tweens.Remove(tween);
            _tweens.Add(tween);
            duration = Math.Max(duration, tween.duration);
            return this;
        }

        internal override bool Alive() => true;

        internal override void Begin()
        {
            foreach (var tween in _tweens.Where(tween => tween.Alive())) tween.Begin();
        }

        internal override void Apply(float t)
        {
            foreach (var tween in _tweens.Where(tween => tween.Alive()))
            {
                tween.playedOnce = true;
                tween.position = Math.Min(t * duration, tween.duration);
                tween.Apply(tween.duration > 0 ? tween.Eased(tween.position / tween.duration) : 1f);
            }
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> Tweens = new List<Tween>();
        static Updater _updater;

        internal static T Add<T>(T tween) where T : Tween
        {
            if (!_updater)
            {
                // A new updater means a new start: the last start's tweens are gone with their objects.
                Tweens.Clear();
                var holder = new GameObject("[DOTween]");
                UnityEngine.Object.DontDestroyOnLoad(holder);
                _updater = holder.AddComponent<Updater>();
            }
            Tweens.Add(tween);
            return tween;
        }

        public static Sequence Sequence() => Add(new Sequence());

        public static int Kill(object target, bool complete = false)
        {
            var killed = Tweens.Where(tween => Equals(tween.target, target)).ToList();
            foreach (var tween in killed)
            {
                if (complete) tween.Complete();
                tween.active = false;
                Tweens.Remove(tween);
            }
            return killed.Count;
        }

        internal sealed class Updater : MonoBehaviour
        {
            void Update()
            {
                foreach (var tween in Tweens.ToList())
                {
                    if (tween.active && tween.Advance(Time.deltaTime)) continue;
                    tween.active = false;
                    Tweens.Remove(tween);
                }
            }
        }
    }

    public static class ShortcutExtensions
    {
        static Color Lerp(Color a, Color b, float t) =>
            new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);

        static float Lerp(float a, float b, float t) => a + (b - a) * t;

        // A fade moves the alpha alone.
        static Tweener<float> Fade(UnityEngine.Object owner, Func<Color> getter, Action<Color> setter, float endValue, float duration) =>
            DOTween.Add(new Tweener<float>(owner, () => getter().a, alpha =>
            {
                var color = getter();
                color.a = alpha;
                setter(color);
            }, endValue, duration, Lerp));

        public static Tweener<Vector3> DOScale(this Transform target, float endValue, float duration) =>
            DOTween.Add(new Tweener<Vector3>(target, () => target.localScale, value => target.localScale = value,
                Vector3.one * endValue, duration, (a, b, t) => a + (b - a) * t));

        public static Tweener<float> DOFade(this CanvasGroup target, float endValue, float duration) =>
            DOTween.Add(new Tweener<float>(target, () => target.alpha, value => target.alpha = value,
                endValue, duration, Lerp));

        public static Tweener<float> DOFade(this SpriteRenderer target, float endValue, float duration) =>
            Fade(target, () => target.color, value => target.color = value, endValue, duration);

        public static Tweener<float> DOFade(this Image target, float endValue, float duration) =>
            Fade(target, () => target.color, value => target.color = value, endValue, duration);

        public static Tweener<Color> DOColor(this SpriteRenderer target, Color endValue, float duration) =>
            DOTween.Add(new Tweener<Color>(target, () => target.color, value => target.color = value, endValue, duration, Lerp));
    }
}
