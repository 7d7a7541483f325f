// Stand-in of Demigiant DOTween (not the library): tweens of a Transform's local position, advanced by a hidden component in the player loop.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>
    /// Only Unset, Linear and OutQuad exist in this stub, while DOTween's Ease has many more
    /// curves.
    /// </summary>
    public enum Ease { Unset, Linear, OutQuad }

    public delegate void TweenCallback();

    public static class DOTween
    {
        /// <summary>
        /// Nothing in this stub reads this flag, so tweens are never recycled. In DOTween, setting
        /// it true pools killed tweens for reuse.
        /// </summary>
        public static bool defaultRecyclable;
        /// <summary>New tweens advance by unscaled time when set.</summary>
        public static bool defaultTimeScaleIndependent;
        public static Ease defaultEaseType = Ease.OutQuad;
        public static bool defaultAutoKill = true;

        static readonly List<Tween> s_Tweens = new List<Tween>();
        static DOTweenComponent s_Component;

        internal static void Add(Tween t)
        {
            if (s_Component == null)
            {
                GameObject go = new GameObject("[DOTween]");
                Object.DontDestroyOnLoad(go);
                s_Component = go.AddComponent<DOTweenComponent>();
            }
            s_Tweens.Add(t);
        }

        internal static void Remove(Tween t) { s_Tweens.Remove(t); }

        internal static void Update(float deltaTime, float unscaledDeltaTime)
        {
            foreach (Tween t in s_Tweens.ToArray())
                if (t.active) t.Advance(t.isIndependentUpdate ? unscaledDeltaTime : deltaTime);
        }
    }

    /// <summary>The hidden object that advances every tween once a frame.</summary>
    public class DOTweenComponent : MonoBehaviour
    {
        void Update() { DOTween.Update(Time.deltaTime, Time.unscaledDeltaTime); }
    }

    public abstract class Tween
    {
        internal bool active = true;
        internal bool isPlaying = true;
        internal bool isComplete;
        internal bool autoKill = DOTween.defaultAutoKill;
        internal bool isIndependentUpdate = DOTween.defaultTimeScaleIndependent;
        internal Ease easeType = DOTween.defaultEaseType;
        internal float duration;
        internal float elapsed;
        internal TweenCallback onComplete;
        internal TweenCallback onKill;

        /// <summary>False once the target is gone (the tween is then killed).</summary>
        internal abstract bool Apply(float t);

        internal void Advance(float dt)
        {
            if (!isPlaying || isComplete) return;
            elapsed += dt;
            if (elapsed < duration)
            {
                if (!Apply(Eased(elapsed / duration))) Kill(false);
                return;
            }
            Complete();
        }

        internal void Complete()
        {
            elapsed = duration;
            isComplete = true;
            isPlaying = false;
            if (!Apply(1f)) { Kill(false); return; }
            if (onComplete != null) onComplete();
            if (autoKill && active) Kill(false);
        }

        internal void Kill(bool complete)
        {
            if (!active) return;
            if (complete && !isComplete) Complete();
            if (!active) return;
            active = false;
            DOTween.Remove(this);
            if (onKill != null) onKill();
        }

        float Eased(float t)
        {
            return easeType == Ease.Linear ? t : -t * (t - 2f);
        }
    }

    public abstract class Tweener : Tween
    {
        /// <summary>Sets new start and end values (and duration when given) and rewinds, without pausing.</summary>
        public abstract Tweener ChangeValues(object newStartValue, object newEndValue, float newDuration = -1f);
    }

    /// <summary>Moves a transform's localPosition from where it is on the first step to the end value.</summary>
    sealed class LocalMoveTweener : Tweener
    {
        readonly Transform _target;
        Vector3 _start, _end;
        bool _started;

        internal LocalMoveTweener(Transform target, Vector3 end, float duration)
        {
            _target = target;
            _end = end;
            this.duration = duration;
        }

        internal override bool Apply(float t)
        {
            if (_target == null) return false;
            if (!_started) { _start = _target.localPosition; _started = true; }
            _target.localPosition = Vector3.LerpUnclamped(_start, _end, t);
            return true;
        }

        public override Tweener ChangeValues(object newStartValue, object newEndValue, float newDuration = -1f)
        {
            _start = (Vector3)newStartValue;
            _end = (Vector3)newEndValue;
            _started = true;
            if (newDuration > 0f) duration = newDuration;
            elapsed = 0f;
            isComplete = false;
            if (_target != null) _target.localPosition = _start;
            return this;
        }
    }

    /// <summary>Shakes a transform's localPosition around where it was, by strength fading to nothing, and puts it back at the end.</summary>
    sealed class ShakeTweener : Tweener
    {
        readonly Transform _target;
        Vector3 _strength;
        readonly int _vibrato;
        readonly float _randomness;
        readonly bool _fadeOut;
        Vector3 _origin;
        bool _started;
        int _shake = -1;
        Vector3 _offset;

        internal ShakeTweener(Transform target, float duration, Vector3 strength, int vibrato, float randomness, bool fadeOut)
        {
            _target = target;
            this.duration = duration;
            _strength = strength;
            _vibrato = vibrato;
            _randomness = randomness;
            _fadeOut = fadeOut;
            easeType = Ease.Linear;
        }

        internal override bool Apply(float t)
        {
            if (_target == null) return false;
            if (!_started) { _origin = _target.localPosition; _started = true; }
            if (t >= 1f) { _target.localPosition = _origin; return true; }
            // A new direction vibrato times over the whole shake, turned at most randomness degrees.
            int shake = (int)(t * Mathf.Max(1, _vibrato));
            if (shake != _shake)
            {
                _shake = shake;
                float angle = (shake % 2 == 0 ? 0f : 180f) + Random.Range(-_randomness, _randomness);
                Vector3 dir = Quaternion.Euler(0f, 0f, angle) * Vector3.right;
                _offset = Vector3.Scale(dir, _strength);
            }
            _target.localPosition = _origin + _offset * (_fadeOut ? 1f - t : 1f);
            return true;
        }

        public override Tweener ChangeValues(object newStartValue, object newEndValue, float newDuration = -1f)
        {
            _strength = (Vector3)newEndValue;
            if (newDuration > 0f) duration = newDuration;
            elapsed = 0f;
            isComplete = false;
            return this;
        }
    }

    public static class ShortcutExtensions
    {
        /// <summary>
        /// snapping is ignored in this stub. In DOTween, true rounds the moved values to whole
        /// numbers.
        /// </summary>
        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            LocalMoveTweener t = new LocalMoveTweener(target, endValue, duration);
            DOTween.Add(t);
            return t;
        }

        public static Tweener DOShakePosition(this Camera target, float duration, Vector3 strength, int vibrato = 10, float randomness = 90f, bool fadeOut = true)
        {
            ShakeTweener t = new ShakeTweener(target.transform, duration, strength, vibrato, randomness, fadeOut);
            DOTween.Add(t);
            return t;
        }
    }

    public static class TweenExtensions
    {
        /// <summary>Removes the tween; with complete, it first jumps to the end and calls OnComplete.</summary>
        public static void Kill(this Tween t, bool complete = false) { t.Kill(complete); }

        public static T Play<T>(this T t) where T : Tween
        {
            if (t.active) t.isPlaying = true;
            return t;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion) where T : Tween { t.autoKill = autoKillOnCompletion; return t; }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.easeType = ease; return t; }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }

        public static T OnKill<T>(this T t, TweenCallback action) where T : Tween { t.onKill = action; return t; }
    }
}
