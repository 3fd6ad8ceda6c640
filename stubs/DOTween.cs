// Stand-in for DOTween (DG.Tweening): a small working tween engine with only the members the game
// calls. Tweens run from UnityEngine.PlayerLoop.Tick through DOTween.Step.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease { Linear, InCubic, InCirc, OutBounce }

    public enum RotateMode { Fast, FastBeyond360 }

    public static class DOTween
    {
        internal static readonly List<Tween> liveTweens = new List<Tween>();

        public static Sequence Sequence()
        {
            Sequence sequence = new Sequence();
            liveTweens.Add(sequence);
            return sequence;
        }

        // Advances every live tween by one frame; tweens made by callbacks start next frame.
        internal static void Step(float deltaTime)
        {
            foreach (Tween tween in liveTweens.ToArray())
            {
                tween.Advance(deltaTime);
            }
            liveTweens.RemoveAll(t => t.m_killed);
        }
    }

    public class Tween
    {
        /// <summary>
        /// This starts as Linear, the enum's first value, so a tween without SetEase runs linearly
        /// here, whereas DOTween's default ease is OutQuad.
        /// </summary>
        internal Ease m_ease;
        internal TweenCallback m_onComplete;
        internal bool m_killed;
        internal float m_duration;
        internal UnityEngine.Object m_target;
        internal Action m_capture;
        internal Action<float> m_apply;
        float m_elapsed;
        bool m_started;

        // Jumps to the end, runs OnComplete once and kills the tween.
        public void Complete()
        {
            Advance(float.PositiveInfinity);
        }

        // Moves the tween on by deltaTime and returns the time left over once it has ended.
        internal virtual float Advance(float deltaTime)
        {
            if (m_killed || ((object)m_target != null && !m_target))
            {
                m_killed = true;
                return deltaTime;
            }
            if (!m_started)
            {
                m_started = true;
                m_capture?.Invoke();
            }
            m_elapsed += deltaTime;
            bool done = m_elapsed >= m_duration;
            m_apply?.Invoke(done ? 1f : Evaluate(m_ease, m_elapsed / m_duration));
            if (!done)
            {
                return 0f;
            }
            Finish();
            return m_elapsed - m_duration;
        }

        internal void Finish()
        {
            m_killed = true;
            m_onComplete?.Invoke();
        }

        static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.InCubic:
                    return t * t * t;
                case Ease.InCirc:
                    return 1f - (float)Math.Sqrt(1f - t * t);
                case Ease.OutBounce:
                    if (t < 1f / 2.75f) return 7.5625f * t * t;
                    if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
                    if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
                    t -= 2.625f / 2.75f;
                    return 7.5625f * t * t + 0.984375f;
                default:
                    return t;
            }
        }
    }

    public class Tweener : Tween
    {
    }

    // Plays its tweens one after another; an appended tween is driven by the sequence only.
    public class Sequence : Tween
    {
        readonly List<Tween> m_items = new List<Tween>();
        int m_index;

        public Sequence Append(Tween tween)
        {
            DOTween.liveTweens.Remove(tween);
            m_items.Add(tween);
            return this;
        }

        public Sequence AppendInterval(float interval)
        {
            m_items.Add(new Tween { m_duration = interval });
            return this;
        }

        /// <summary>
        /// The sequence's own ease is never used: each item advances by raw time, whereas DOTween
        /// eases a whole sequence's timeline when SetEase is called on it.
        /// </summary>
        internal override float Advance(float deltaTime)
        {
            if (m_killed)
            {
                return deltaTime;
            }
            for (; m_index < m_items.Count; m_index++)
            {
                deltaTime = m_items[m_index].Advance(deltaTime);
                if (!m_items[m_index].m_killed)
                {
                    return 0f;
                }
            }
            Finish();
            return deltaTime;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T tween, Ease ease) where T : Tween
        {
            tween.m_ease = ease;
            return tween;
        }

        public static T OnComplete<T>(this T tween, TweenCallback action) where T : Tween
        {
            tween.m_onComplete = action;
            return tween;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            float from = 0f;
            return Make(target, duration, () => from = target.localPosition.y, t =>
            {
                Vector3 p = target.localPosition;
                target.localPosition = new Vector3(p.x, Lerp(from, endValue, t), p.z);
            });
        }

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            Vector3 from = default(Vector3);
            Vector3 to = endValue;
            return Make(target, duration, () =>
            {
                from = target.eulerAngles;
                if (mode == RotateMode.Fast)
                {
                    to = new Vector3(from.x + Mathf.DeltaAngle(from.x, endValue.x), from.y + Mathf.DeltaAngle(from.y, endValue.y), from.z + Mathf.DeltaAngle(from.z, endValue.z));
                }
            }, t => target.eulerAngles = new Vector3(Lerp(from.x, to.x, t), Lerp(from.y, to.y, t), Lerp(from.z, to.z, t)));
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            Vector3 from = default(Vector3);
            return Make(target, duration, () => from = target.localScale, t =>
                target.localScale = new Vector3(Lerp(from.x, endValue, t), Lerp(from.y, endValue, t), Lerp(from.z, endValue, t)));
        }

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration)
        {
            Vector2 from = default(Vector2);
            return Make(target, duration, () => from = target.anchoredPosition, t =>
                target.anchoredPosition = new Vector2(Lerp(from.x, endValue.x, t), Lerp(from.y, endValue.y, t)));
        }

        // Swings around the start rotation, each swing back scaled by elasticity, shrinking to rest
        // on the start rotation.
        public static Tweener DOPunchRotation(this Transform target, Vector3 punch, float duration, int vibrato, float elasticity)
        {
            Vector3 from = default(Vector3);
            int swings = Math.Max(2, (int)(vibrato * duration));
            return Make(target, duration, () => from = target.localEulerAngles, t =>
            {
                float wave = (float)Math.Sin(t * swings * Math.PI);
                float k = (t >= 1f ? 0f : wave * (1f - t)) * (wave < 0f ? elasticity : 1f);
                target.localEulerAngles = new Vector3(from.x + punch.x * k, from.y + punch.y * k, from.z + punch.z * k);
            });
        }

        static Tweener Make(Transform target, float duration, Action capture, Action<float> apply)
        {
            Tweener tweener = new Tweener { m_target = target, m_duration = duration, m_capture = capture, m_apply = apply };
            DOTween.liveTweens.Add(tweener);
            return tweener;
        }

        static float Lerp(float a, float b, float t)
        {
            return a + (b - a) * t;
        }
    }
}
