// Stand-in for DOTween's chain and control extensions (DG.Tweening.TweenSettingsExtensions/TweenExtensions).
using UnityEngine;

namespace DG.Tweening
{
    public static class TweenExtensions
    {
        /// <summary>
        /// Only a Tweener's Render applies ease, so SetEase on a Sequence has no effect in this
        /// stub, whereas DOTween eases a sequence's whole timeline.
        /// </summary>
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetRelative<T>(this T t) where T : Tween { t.relative = true; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T SetLoops<T>(this T t, int loops) where T : Tween { t.loops = loops; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween { t.loops = loops; t.loopType = loopType; return t; }
        public static T SetTarget<T>(this T t, object target) where T : Tween { t.target = target; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }

        public static T Pause<T>(this T t) where T : Tween { if (t != null) t.playing = false; return t; }
        public static T Play<T>(this T t) where T : Tween { if (t != null) t.playing = true; return t; }
        public static bool IsActive(this Tween t) => t != null && t.active;
        public static bool IsPlaying(this Tween t) => t.IsActive() && t.playing;

        // Jumps to the end and runs OnComplete; a tween with infinite loops cannot complete.
        public static void Complete(this Tween t)
        {
            if (!t.IsActive() || t.loops < 0) return;
            t.Goto(t.Span);
            t.Finish();
        }

        public static void Kill(this Tween t, bool complete = false)
        {
            if (!t.IsActive()) return;
            if (complete) t.Complete();
            t.active = false;
        }

        public static YieldInstruction WaitForCompletion(this Tween t) => new WaitForTween(t);

        class WaitForTween : YieldInstruction
        {
            readonly Tween tween;
            public WaitForTween(Tween t) { tween = t; }
            public override bool keepWaiting => tween.IsActive() && !tween.complete;
        }
    }
}
