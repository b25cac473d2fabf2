// Stand-in for DOTween (DG.Tweening): tweens that interpolate each frame by scaled delta time, driven by Engine.Frame.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public enum Ease { Linear, OutQuad, OutBounce }

    public enum LoopType { Restart, Yoyo, Incremental }

    public enum RotateMode { Fast, FastBeyond360 }

    public class Tweener
    {
        internal object mTarget;
        float mDuration, mDelay, mElapsed;
        Ease mEase = Ease.OutQuad;
        int mLoops = 1;
        LoopType mLoopType;
        Action mOnStart, mOnUpdate, mOnComplete;
        Func<Action<float>> mSetup;
        Action<float> mApply;
        internal bool mKilled;

        internal Tweener(object target, float duration, Func<Action<float>> setup)
        {
            mTarget = target;
            mDuration = duration;
            mSetup = setup;
        }

        public Tweener SetDelay(float delay) { mDelay = delay; return this; }
        public Tweener SetEase(Ease ease) { mEase = ease; return this; }

        /// <summary>-1 loops forever.</summary>
        public Tweener SetLoops(int loops, LoopType loopType) { mLoops = loops; mLoopType = loopType; return this; }
        public Tweener OnStart(Action action) { mOnStart = action; return this; }
        public Tweener OnUpdate(Action action) { mOnUpdate = action; return this; }
        public Tweener OnComplete(Action action) { mOnComplete = action; return this; }

        /// <summary>Stops the tween where it is; OnComplete is not called.</summary>
        public void Kill() { mKilled = true; }

        float Eased(float t)
        {
            switch (mEase)
            {
                case Ease.Linear: return t;
                case Ease.OutBounce:
                    if (t < 1f / 2.75f) return 7.5625f * t * t;
                    if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
                    if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
                    t -= 2.625f / 2.75f; return 7.5625f * t * t + 0.984375f;
                default: return 1f - (1f - t) * (1f - t);
            }
        }

        /// <summary>Where loop number `loop` at eased point e stands between the start (0) and the end (1).</summary>
        float Position(int loop, float e)
        {
            if (mLoopType == LoopType.Incremental) return loop + e;
            if (mLoopType == LoopType.Yoyo && loop % 2 == 1) return 1f - e;
            return e;
        }

        internal void Update(float dt)
        {
            mElapsed += dt;
            if (mElapsed < mDelay) return;
            if (mApply == null)
            {
                mApply = mSetup();
                if (mOnStart != null) mOnStart();
                if (mKilled) return;
            }
            float time = mElapsed - mDelay;
            int loop = mDuration > 0 ? (int)(time / mDuration) : int.MaxValue;
            if (mLoops >= 0 && loop >= mLoops)
            {
                mApply(Position(mLoops - 1, 1f));
                if (mOnUpdate != null) mOnUpdate();
                mKilled = true;
                if (mOnComplete != null) mOnComplete();
                return;
            }
            mApply(Position(loop, Eased((time - loop * mDuration) / mDuration)));
            if (mOnUpdate != null) mOnUpdate();
        }
    }

    public static class DOTween
    {
        static List<Tweener> sTweens = new List<Tweener>();

        internal static Tweener Add(Tweener tween)
        {
            sTweens.Add(tween);
            return tween;
        }

        /// <summary>Kills every tween on the target, without OnComplete.</summary>
        public static int Kill(object target)
        {
            int count = 0;
            foreach (var t in sTweens)
                if (!t.mKilled && ReferenceEquals(t.mTarget, target)) { t.mKilled = true; count++; }
            return count;
        }

        internal static void Update(float dt)
        {
            foreach (var t in sTweens.ToArray())
                if (!t.mKilled) Engine.Call(() => t.Update(dt));
            sTweens.RemoveAll(t => t.mKilled);
        }

        internal static void Clear() { sTweens.Clear(); }
    }

    public static class ShortcutExtensions
    {
        static Tweener To(object target, float duration, Func<Action<float>> setup)
        {
            return DOTween.Add(new Tweener(target, duration, setup));
        }

        public static Tweener DOMoveY(this Transform t, float endValue, float duration)
        {
            return To(t, duration, () =>
            {
                float start = t.position.y;
                return u => { var p = t.position; p.y = start + (endValue - start) * u; t.position = p; };
            });
        }

        public static Tweener DOMove(this Transform t, Vector3 endValue, float duration)
        {
            return To(t, duration, () =>
            {
                var start = t.position;
                return u => t.position = Vector3.LerpUnclamped(start, endValue, u);
            });
        }

        public static Tweener DOScale(this Transform t, Vector3 endValue, float duration)
        {
            return To(t, duration, () =>
            {
                var start = t.localScale;
                return u => t.localScale = Vector3.LerpUnclamped(start, endValue, u);
            });
        }

        public static Tweener DOScale(this Transform t, float endValue, float duration)
        {
            return t.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOLocalRotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return To(t, duration, () =>
            {
                var start = t.localEulerAngles;
                return u => t.localEulerAngles = Vector3.LerpUnclamped(start, endValue, u);
            });
        }

        public static Tweener DORotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return To(t, duration, () =>
            {
                var start = t.eulerAngles;
                return u => t.eulerAngles = Vector3.LerpUnclamped(start, endValue, u);
            });
        }

        public static Tweener DOFade(this SpriteRenderer r, float endValue, float duration)
        {
            return To(r, duration, () =>
            {
                float start = r.color.a;
                return u => { var c = r.color; c.a = start + (endValue - start) * u; r.color = c; };
            });
        }
    }
}
