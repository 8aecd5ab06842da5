// Stand-in for DOTween's tween types (DG.Tweening): tweens stepped by the engine stand-in's player loop.
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    public enum LoopType { Restart, Yoyo, Incremental }

    public abstract class Tween
    {
        internal object target;
        internal float duration, delay, elapsed;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal bool relative, started, playing = true, active = true, complete;
        internal TweenCallback onComplete;

        internal abstract void Startup();
        // p is the unshaped position (0..1) inside loop number `loop`.
        internal abstract void Render(float p, int loop);

        internal float Span => loops < 0 ? float.PositiveInfinity : delay + duration * loops;

        // Puts the tween at time t from its creation (delay included); true once t is at or past the end.
        internal bool Goto(float t)
        {
            if (t < delay) return false;
            if (!started)
            {
                started = true;
                Startup();
            }
            t -= delay;
            // The small margin absorbs the rounding of summed frame times.
            bool end = loops >= 0 && t >= duration * loops - 1e-4f;
            int loop = end ? Math.Max(loops, 1) - 1 : duration > 0 ? (int)(t / duration) : 0;
            float p = end || duration <= 0 ? 1 : t / duration - loop;
            if (loopType == LoopType.Yoyo && loop % 2 == 1) p = 1 - p;
            Render(p, loop);
            return end;
        }

        internal void Update(float dt)
        {
            elapsed += dt;
            if (Goto(elapsed)) Finish();
        }

        internal void Finish()
        {
            complete = true;
            active = false;
            onComplete?.Invoke();
        }
    }

    public class Tweener : Tween
    {
        internal Action<bool> onStart;
        internal Action<float> apply;

        internal override void Startup() => onStart(relative);
        internal override void Render(float p, int loop) => apply(EaseCurve.Evaluate(ease, p));
    }

    // Appended tweens are owned by the sequence and placed one after the other on its timeline.
    public class Sequence : Tween
    {
        readonly List<Tween> items = new List<Tween>();
        readonly List<float> starts = new List<float>();
        int lastLoop;

        public Sequence Append(Tween t)
        {
            DOTween.Detach(t);
            items.Add(t);
            starts.Add(duration);
            duration += t.Span;
            return this;
        }

        public Sequence AppendInterval(float interval)
        {
            duration += interval;
            return this;
        }

        internal override void Startup() { }

        internal override void Render(float p, int loop)
        {
            if (loop != lastLoop && loopType != LoopType.Yoyo)
            {
                for (int i = items.Count - 1; i >= 0; i--)
                {
                    if (!items[i].started) continue;
                    items[i].Goto(items[i].delay);
                    items[i].complete = false;
                }
            }
            lastLoop = loop;
            for (int i = 0; i < items.Count; i++)
            {
                var t = items[i];
                float local = p >= 1 ? float.PositiveInfinity : p * duration - starts[i];
                if (local >= 0 && t.Goto(local) && !t.complete)
                {
                    t.complete = true;
                    t.onComplete?.Invoke();
                }
            }
        }
    }
}
