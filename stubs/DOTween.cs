/*
 * A small working replacement for DOTween (DG.Tweening): only the tweens that src/ calls. The
 * engine's frames step them, and a tween stops when its object is destroyed. Without SetEase a
 * tween eases out (quadratic); Flash is stepped as Linear here.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public enum Ease
    {
        OutQuad, Linear, Flash
    }

    public enum LoopType
    {
        Restart, Yoyo
    }

    public class Tweener
    {
        internal UnityEngine.Object owner;
        internal Action<float> apply;
        internal float duration, elapsed;
        int loops = 1;
        LoopType loopType;
        Ease ease;

        public Tweener SetLoops(int loops, LoopType loopType)
        {
            this.loops = loops;
            this.loopType = loopType;
            return this;
        }

        public Tweener SetEase(Ease ease)
        {
            this.ease = ease;
            return this;
        }

        // Applies the value for the time gone; false once the last loop has ended.
        internal bool Step(float deltaTime)
        {
            elapsed += deltaTime;
            int loop = (int)(elapsed / duration);
            bool done = loops >= 0 && loop >= loops;
            float t = done ? 1f : elapsed / duration - loop;
            if (loopType == LoopType.Yoyo && (done ? loops - 1 : loop) % 2 == 1)
            {
                t = 1f - t;
            }
            apply(ease == Ease.OutQuad ? 1f - (1f - t) * (1f - t) : t);
            return !done;
        }
    }

    public static class DOTween
    {
        internal static List<Tweener> tweens = new List<Tweener>();

        public static Tweener To(Func<Color> getter, Action<Color> setter, Color endValue, float duration)
        {
            // The start color is read here, when To is called. DOTween reads the getter only when
            // the tween starts playing, so a change made in between is ignored here.
            Color from = getter();
            return Add(null, duration, t => setter(new Color(
                from.r + (endValue.r - from.r) * t, from.g + (endValue.g - from.g) * t,
                from.b + (endValue.b - from.b) * t, from.a + (endValue.a - from.a) * t)));
        }

        internal static Tweener Add(GameObject owner, float duration, Action<float> apply)
        {
            Tweener tween = new Tweener { owner = owner, duration = duration, apply = apply };
            tweens.Add(tween);
            return tween;
        }

        internal static void Update(float deltaTime)
        {
            foreach (Tweener tween in tweens.ToArray())
            {
                if ((tween.owner is not null && tween.owner == null) || !tween.Step(deltaTime))
                {
                    tweens.Remove(tween);
                }
            }
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration)
        {
            // As in To, the start x is taken at the call, whereas DOTween takes it when the tween
            // starts.
            float from = target.localPosition.x;
            return DOTween.Add(target.gameObject, duration, t => target.localPosition = new Vector3(from + (endValue - from) * t, target.localPosition.y, target.localPosition.z));
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            float from = target.localPosition.y;
            return DOTween.Add(target.gameObject, duration, t => target.localPosition = new Vector3(target.localPosition.x, from + (endValue - from) * t, target.localPosition.z));
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 from = target.localScale;
            return DOTween.Add(target.gameObject, duration, t => target.localScale = from * (1f - t) + endValue * t);
        }
    }
}
