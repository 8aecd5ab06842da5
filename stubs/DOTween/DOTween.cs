// Stand-in for DOTween's static DOTween class (DG.Tweening): keeps the running tweens and steps them on Host.Tick.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();
        static bool hooked;

        public static Sequence Sequence() => Add(new Sequence());

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration) => Make(getter, setter, endValue, duration, (a, b, e) => a + (b - a) * e, (a, b) => a + b);
        public static Tweener To(DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 endValue, float duration) => Make(getter, setter, endValue, duration, (a, b, e) => a + (b - a) * e, (a, b) => a + b);
        public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration) => Make(getter, setter, endValue, duration, (a, b, e) => a + (b - a) * e, (a, b) => a + b);
        public static Tweener To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration) => Make(getter, setter, endValue, duration, (a, b, e) => a + (b - a) * e, (a, b) => a + b);

        // The start value is read when the tween starts (after its delay); relative: end = start + by.
        internal static Tweener Make<T>(DOGetter<T> get, DOSetter<T> set, T end, float duration, Func<T, T, float, T> lerp, Func<T, T, T> add)
        {
            T from = default, to = end;
            return Add(new Tweener
            {
                duration = duration,
                onStart = rel => { from = get(); to = rel ? add(from, end) : end; },
                apply = e => set(lerp(from, to, e))
            });
        }

        internal static T Add<T>(T t) where T : Tween
        {
            if (!hooked)
            {
                hooked = true;
                Host.Tick += Step;
                Host.Resetting += tweens.Clear;
                Host.Destroying += KillOn;
            }
            tweens.Add(t);
            return t;
        }

        internal static void Detach(Tween t) => tweens.Remove(t);

        static void Step(float dt)
        {
            foreach (var t in tweens.ToArray())
            {
                if (!t.active || !t.playing) continue;
                // As DOTween's safe mode: an error inside a tween or its callback is logged and kills that tween.
                try { t.Update(dt); }
                catch (Exception e)
                {
                    t.active = false;
                    Host.Report(e);
                }
            }
            tweens.RemoveAll(t => !t.active);
        }

        // A tween whose target object is destroyed dies with it, without completing.
        static void KillOn(GameObject go)
        {
            foreach (var t in tweens)
            {
                if (t.target == (object)go || t.target is Component c && (object)c.gameObject == go) t.active = false;
            }
        }

        static int ForTarget(object target, Action<Tween> act)
        {
            int n = 0;
            foreach (var t in tweens.ToArray())
            {
                // Only the tween's target is matched here, whereas DOTween's Kill, Pause and Play
                // also match a tween's id against the argument.
                if (!t.active || t.target != target) continue;
                act(t);
                n++;
            }
            return n;
        }

        public static int Kill(object target, bool complete = false) => ForTarget(target, t => t.Kill(complete));
        public static int Pause(object target) => ForTarget(target, t => t.playing = false);
        public static int Play(object target) => ForTarget(target, t => t.playing = true);
    }
}
