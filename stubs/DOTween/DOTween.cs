// Stand-in for the DOTween plug-in (DG.Tweening): tweens, sequences and the shortcuts the game calls. Values move
// linearly, stepped each frame by a hidden "[DOTween]" object (Time.deltaTime, or Time.unscaledDeltaTime after
// SetUpdate(true)). Like DOTween's safe mode, a tween whose target was destroyed or whose code throws is dropped.
using System.Collections;
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening.Plugins.Core.PathCore
{
    // DOTween's path plug-in; nothing of it is used, the namespace only needs to exist.
    internal static class PathPlugin { }
}

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public abstract class Tween
    {
        internal bool isIndependentUpdate, done;
        internal Object target;
        internal TweenCallback onComplete;

        /// <summary>Moves the tween on by dt; true once it has ended (completed or killed).</summary>
        internal bool Step(float dt)
        {
            if (done) return true;
            if (!ReferenceEquals(target, null) && target == null) return done = true;
            if (!Advance(dt)) return false;
            done = true;
            if (onComplete != null) onComplete();
            return true;
        }

        internal abstract bool Advance(float dt);

        public void Kill() => done = true;

        /// <summary>A coroutine that ends when the tween has completed or been killed.</summary>
        public Coroutine WaitForCompletion() => TweenRunner.Get().StartCoroutine(WaitRoutine());

        IEnumerator WaitRoutine()
        {
            while (!done) yield return null;
        }
    }

    public class Tweener : Tween
    {
        internal float duration, elapsed;
        internal System.Action begin;
        internal System.Action<float> apply;
        bool started;

        internal override bool Advance(float dt)
        {
            if (!started)
            {
                started = true;
                if (begin != null) begin();
            }
            elapsed += dt;
            // Progress is linear here, so every tween moves at an even rate; DOTween eases tweens
            // with OutQuad by default.
            float k = duration > 0 ? System.Math.Min(elapsed / duration, 1f) : 1f;
            if (apply != null) apply(k);
            return k >= 1f;
        }
    }

    public class Sequence : Tween
    {
        readonly List<Tween> parts = new List<Tween>();
        int index;

        internal override bool Advance(float dt)
        {
            // Time left over when a part ends is not carried into the next part, which starts with
            // 0 on that frame. In DOTween a sequence runs on one timeline, so that leftover time
            // counts towards the next part.
            for (; index < parts.Count; index++, dt = 0)
            {
                if (!parts[index].Step(dt)) return false;
            }
            return true;
        }

        public Sequence Append(Tween t)
        {
            TweenRunner.Get().tweens.Remove(t);
            parts.Add(t);
            return this;
        }

        public Sequence AppendInterval(float interval) => Append(new Tweener { duration = interval });

        public Sequence AppendCallback(TweenCallback callback) => Append(new Tweener { onComplete = callback });
    }

    public static class TweenSettingsExtensions
    {
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        /// <summary>isIndependentUpdate true: the tween runs on unscaled time.</summary>
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        {
            t.isIndependentUpdate = isIndependentUpdate;
            return t;
        }
    }

    public static class DOTween
    {
        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            float a = 0;
            return Add(new Tweener { duration = duration, begin = () => a = getter(), apply = k => setter(a + (endValue - a) * k) });
        }

        public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
        {
            Vector3 a = default;
            return Add(new Tweener { duration = duration, begin = () => a = getter(), apply = k => setter(a + (endValue - a) * k) });
        }

        public static Tweener To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
        {
            Color a = default;
            return Add(new Tweener { duration = duration, begin = () => a = getter(), apply = k => setter(a + (endValue - a) * k) });
        }

        public static Tweener To(DOSetter<float> setter, float startValue, float endValue, float duration)
        {
            return Add(new Tweener { duration = duration, apply = k => setter(startValue + (endValue - startValue) * k) });
        }

        public static Tweener ToAlpha(DOGetter<Color> getter, DOSetter<Color> setter, float endValue, float duration)
        {
            return To(() => getter().a, x =>
            {
                Color c = getter();
                c.a = x;
                setter(c);
            }, endValue, duration);
        }

        public static Sequence Sequence() => Add(new Sequence());

        static T Add<T>(T t) where T : Tween
        {
            TweenRunner.Get().tweens.Add(t);
            return t;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return On(target, DOTween.To(() => target.position, x => target.position = x, endValue, duration));
        }

        /// <summary>Jumps to a random offset in x and y vibrato times a second, shrinking to nothing; ends where it began.</summary>
        public static Tweener DOShakePosition(this Transform target, float duration, float strength = 1, int vibrato = 10)
        {
            Vector3 origin = default, offset = default;
            int shake = -1;
            var t = new Tweener { duration = duration, begin = () => origin = target.position };
            t.apply = k =>
            {
                int n = (int)(t.elapsed * vibrato);
                if (n != shake)
                {
                    shake = n;
                    offset = new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), 0) * strength;
                }
                target.position = k < 1f ? origin + offset * (1f - k) : origin;
            };
            TweenRunner.Get().tweens.Add(t);
            return On(target, t);
        }

        public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration)
        {
            return On(target, DOTween.ToAlpha(() => target.color, x => target.color = x, endValue, duration));
        }

        public static Tweener DOColor(this SpriteRenderer target, Color endValue, float duration)
        {
            return On(target, DOTween.To(() => target.color, x => target.color = x, endValue, duration));
        }

        public static Tweener DOFade(this UnityEngine.UI.Image target, float endValue, float duration)
        {
            return On(target, DOTween.ToAlpha(() => target.color, x => target.color = x, endValue, duration));
        }

        public static Tweener DOFade(this AudioSource target, float endValue, float duration)
        {
            return On(target, DOTween.To(() => target.volume, x => target.volume = x, endValue, duration));
        }

        /// <summary>Kills the running tweens on the target, leaving its values where they are.</summary>
        public static void DOKill(this Component target)
        {
            TweenRunner.Get().tweens.FindAll(t => ReferenceEquals(t.target, target)).ForEach(t => t.Kill());
        }

        static Tweener On(Object target, Tweener t)
        {
            t.target = target;
            return t;
        }
    }

    /// <summary>Steps every running tween once a frame; made on demand, its tweens go with it.</summary>
    internal class TweenRunner : MonoBehaviour
    {
        static TweenRunner current;
        internal readonly List<Tween> tweens = new List<Tween>();

        internal static TweenRunner Get()
        {
            if (current == null)
            {
                var go = new GameObject("[DOTween]");
                DontDestroyOnLoad(go);
                current = go.AddComponent<TweenRunner>();
            }
            return current;
        }

        void Update()
        {
            foreach (Tween t in tweens.ToArray())
            {
                bool ended;
                try
                {
                    ended = t.Step(t.isIndependentUpdate ? Time.unscaledDeltaTime : Time.deltaTime);
                }
                catch (System.Exception e)
                {
                    Debug.LogWarning("A tween was killed by an error: " + e);
                    t.done = ended = true;
                }
                if (ended) tweens.Remove(t);
            }
        }
    }
}
