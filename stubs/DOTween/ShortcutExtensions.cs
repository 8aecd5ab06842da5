// Stand-in for DOTween's shortcut extensions (DG.Tweening): each tween's target is the component it moves.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        static float Snap(float v, bool snapping) => snapping ? (float)Math.Round(v) : v;

        public static Tweener DOMove(this Transform t, Vector3 end, float d) => DOTween.To(() => t.position, v => t.position = v, end, d).SetTarget(t);
        public static Tweener DOMoveX(this Transform t, float end, float d, bool snapping = false) => DOTween.To(() => t.position.x, v => { var p = t.position; p.x = Snap(v, snapping); t.position = p; }, end, d).SetTarget(t);
        public static Tweener DOMoveY(this Transform t, float end, float d, bool snapping = false) => DOTween.To(() => t.position.y, v => { var p = t.position; p.y = Snap(v, snapping); t.position = p; }, end, d).SetTarget(t);
        public static Tweener DOLocalMove(this Transform t, Vector3 end, float d) => DOTween.To(() => t.localPosition, v => t.localPosition = v, end, d).SetTarget(t);
        public static Tweener DOLocalMoveX(this Transform t, float end, float d, bool snapping = false) => DOTween.To(() => t.localPosition.x, v => { var p = t.localPosition; p.x = Snap(v, snapping); t.localPosition = p; }, end, d).SetTarget(t);
        public static Tweener DOLocalMoveY(this Transform t, float end, float d, bool snapping = false) => DOTween.To(() => t.localPosition.y, v => { var p = t.localPosition; p.y = Snap(v, snapping); t.localPosition = p; }, end, d).SetTarget(t);
        public static Tweener DOScale(this Transform t, Vector3 end, float d) => DOTween.To(() => t.localScale, v => t.localScale = v, end, d).SetTarget(t);
        public static Tweener DOScale(this Transform t, float end, float d) => t.DOScale(new Vector3(end, end, end), d);
        /// <summary>
        /// Euler angles are tweened one component at a time from their current values, and
        /// DOLocalRotate below does the same. DOTween's default RotateMode.Fast takes the shortest
        /// way round, but here a turn from 350 to 10 degrees passes back through 180.
        /// </summary>
        public static Tweener DORotate(this Transform t, Vector3 end, float d) => DOTween.To(() => t.eulerAngles, v => t.eulerAngles = v, end, d).SetTarget(t);
        public static Tweener DOLocalRotate(this Transform t, Vector3 end, float d) => DOTween.To(() => t.localEulerAngles, v => t.localEulerAngles = v, end, d).SetTarget(t);

        // Moves to end while hopping `jumps` times up to `power` above the straight path; SetRelative on the
        // returned sequence makes end relative to the start.
        public static Sequence DOJump(this Transform t, Vector3 end, float power, int jumps, float d)
        {
            var s = DOTween.Sequence().SetTarget(t);
            Vector3 from = default, to = end;
            s.Append(new Tweener
            {
                target = t,
                duration = d,
                ease = Ease.Linear,
                onStart = rel => { from = t.position; to = s.relative ? from + end : end; },
                apply = e =>
                {
                    var p = from + (to - from) * e;
                    p.y += power * Math.Abs((float)Math.Sin(e * jumps * Math.PI));
                    // z stays at the transform's current value, so end.z is ignored, including
                    // under SetRelative, while DOTween's DOJump also moves z toward end.
                    p.z = t.position.z;
                    t.position = p;
                }
            });
            return s;
        }

        // Random offsets around the start (vibrato per second, shrinking), back on the start at the end.
        public static Tweener DOShakePosition(this Transform t, float d, Vector3 strength, int vibrato = 10, float randomness = 90, bool snapping = false, bool fadeOut = true)
        {
            int n = Math.Max(2, (int)(vibrato * d));
            var offsets = new Vector3[n + 1];
            Vector3 from = default;
            return DOTween.Add(new Tweener
            {
                target = t,
                duration = d,
                ease = Ease.Linear,
                onStart = rel =>
                {
                    from = t.localPosition;
                    for (int i = 1; i < n; i++)
                    {
                        float k = fadeOut ? 1 - (float)i / n : 1;
                        // randomness is ignored here: each axis gets its own uniform offset,
                        // whereas DOTween uses randomness to spread the shake direction.
                        offsets[i] = new Vector3(strength.x * UnityEngine.Random.Range(-1f, 1f), strength.y * UnityEngine.Random.Range(-1f, 1f), strength.z * UnityEngine.Random.Range(-1f, 1f)) * k;
                    }
                },
                apply = e =>
                {
                    float x = e * n;
                    int i = Math.Min((int)x, n - 1);
                    var p = from + offsets[i] + (offsets[i + 1] - offsets[i]) * (x - i);
                    t.localPosition = snapping ? new Vector3(Snap(p.x, true), Snap(p.y, true), Snap(p.z, true)) : p;
                }
            });
        }

        public static int DOKill(this Component c, bool complete = false) => DOTween.Kill(c, complete);

        public static Tweener DOAnchorPos(this RectTransform t, Vector2 end, float d) => DOTween.To(() => t.anchoredPosition, v => t.anchoredPosition = v, end, d).SetTarget(t);
        public static Tweener DOAnchorPosX(this RectTransform t, float end, float d, bool snapping = false) => DOTween.To(() => t.anchoredPosition.x, v => { var p = t.anchoredPosition; p.x = Snap(v, snapping); t.anchoredPosition = p; }, end, d).SetTarget(t);
        public static Tweener DOAnchorPosY(this RectTransform t, float end, float d, bool snapping = false) => DOTween.To(() => t.anchoredPosition.y, v => { var p = t.anchoredPosition; p.y = Snap(v, snapping); t.anchoredPosition = p; }, end, d).SetTarget(t);

        public static Tweener DOColor(this Graphic g, Color end, float d) => DOTween.To(() => g.color, c => g.color = c, end, d).SetTarget(g);
        public static Tweener DOFade(this Graphic g, float end, float d) => DOTween.To(() => g.color.a, a => { var c = g.color; c.a = a; g.color = c; }, end, d).SetTarget(g);
        public static Tweener DOColor(this SpriteRenderer r, Color end, float d) => DOTween.To(() => r.color, c => r.color = c, end, d).SetTarget(r);
        public static Tweener DOFade(this SpriteRenderer r, float end, float d) => DOTween.To(() => r.color.a, a => { var c = r.color; c.a = a; r.color = c; }, end, d).SetTarget(r);

        // Types end over the old text, one more character at a time.
        public static Tweener DOText(this Text text, string end, float d) => DOTween.Make(() => text.text ?? "", s => text.text = s, end, d, (a, b, e) =>
        {
            int k = Math.Clamp((int)Math.Round(b.Length * e), 0, b.Length);
            return b.Substring(0, k) + (a.Length > k ? a.Substring(k) : "");
        }, (a, b) => a + b).SetTarget(text);
    }
}
