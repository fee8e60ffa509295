// Stand-in for DOTween's shortcut extensions (DG.Tweening.ShortcutExtensions and its UI, sprite and
// physics 2D modules): Tweeners on a Transform, Rigidbody2D, Graphic or SpriteRenderer value.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        static Tweener Make<T>(object target, Core.DOGetter<T> getter, Core.DOSetter<T> setter, T end, float duration, Func<T, T, float, T> lerp) =>
            new TweenerCore<T>(target, getter, setter, end, duration, lerp);

        static float Snap(float f, bool snapping) => snapping ? (float)Math.Round(f) : f;
        static Vector3 Snap(Vector3 v, bool snapping) => snapping ? new Vector3(Snap(v.x, true), Snap(v.y, true), Snap(v.z, true)) : v;

        // Transform

        public static Tweener DOMove(this Transform t, Vector3 endValue, float duration, bool snapping = false) =>
            Make(t, () => t.position, v => t.position = Snap(v, snapping), endValue, duration, Lerps.V3);

        public static Tweener DOMoveY(this Transform t, float endValue, float duration, bool snapping = false) =>
            Make(t, () => t.position.y, y => { var p = t.position; p.y = Snap(y, snapping); t.position = p; }, endValue, duration, Lerps.F);

        public static Tweener DOScale(this Transform t, Vector3 endValue, float duration) =>
            Make(t, () => t.localScale, v => t.localScale = v, endValue, duration, Lerps.V3);

        public static Tweener DOScaleY(this Transform t, float endValue, float duration) =>
            Make(t, () => t.localScale.y, y => { var s = t.localScale; s.y = y; t.localScale = s; }, endValue, duration, Lerps.F);

        // Swings the scale around its start by punch, vibrato half-waves with the amplitude decaying
        // to zero; elasticity scales the swings to the other side. Ends exactly at the start scale.
        public static Tweener DOPunchScale(this Transform t, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1)
        {
            int waves = Math.Max(1, vibrato);
            float back = Mathf.Clamp01(elasticity);
            return Make(t, () => t.localScale, v => t.localScale = v, punch, duration, (s, p, k) =>
            {
                if (k <= 0f || k >= 1f) return s;
                float wave = (float)Math.Sin(k * Math.PI * waves);
                if (wave < 0f) wave *= back;
                return s + p * (wave * (1f - k));
            });
        }

        // Jumps between random offsets (within strength, each turning 180 +- randomness degrees from
        // the last) around the start position, fading out if asked. Ends exactly at the start.
        public static Tweener DOShakePosition(this Transform t, float duration, Vector3 strength, int vibrato = 10, float randomness = 90, bool snapping = false, bool fadeOut = true)
        {
            int n = Math.Max(2, (int)Math.Round(Math.Max(1, vibrato) * duration));
            var points = new Vector3[n + 1];
            float angle = UnityEngine.Random.Range(0f, 360f);
            for (int i = 1; i < n; i++)
            {
                float amp = fadeOut ? 1f - (float)i / n : 1f;
                angle += 180f + UnityEngine.Random.Range(-randomness, randomness);
                float rad = angle * Mathf.Deg2Rad;
                points[i] = new Vector3(strength.x * (float)Math.Cos(rad), strength.y * (float)Math.Sin(rad), strength.z * UnityEngine.Random.Range(-1f, 1f)) * amp;
            }
            return Make(t, () => t.position, v => t.position = Snap(v, snapping), strength, duration, (s, e, k) =>
            {
                if (k <= 0f || k >= 1f) return s;
                float f = k * n;
                int i = Math.Min((int)f, n - 1);
                return s + Vector3.LerpUnclamped(points[i], points[i + 1], f - i);
            });
        }

        // Rigidbody2D: moved through MovePosition, read from its transform.

        public static Tweener DOMove(this Rigidbody2D rb, Vector2 endValue, float duration, bool snapping = false) =>
            Make(rb, () => (Vector2)rb.transform.position, v => rb.MovePosition(snapping ? (Vector2)Snap(v, true) : v), endValue, duration, Lerps.V2);

        public static Tweener DOMoveX(this Rigidbody2D rb, float endValue, float duration, bool snapping = false) =>
            Make(rb, () => rb.transform.position.x, x => rb.MovePosition(new Vector2(Snap(x, snapping), rb.transform.position.y)), endValue, duration, Lerps.F);

        // Colors of UI graphics (Text, Image) and sprites.

        public static Tweener DOColor(this Graphic g, Color endValue, float duration) =>
            Make(g, () => g.color, c => g.color = c, endValue, duration, Lerps.Col);

        public static Tweener DOFade(this Graphic g, float endValue, float duration) =>
            Make(g, () => g.color.a, a => { var c = g.color; c.a = a; g.color = c; }, endValue, duration, Lerps.F);

        public static Tweener DOColor(this SpriteRenderer r, Color endValue, float duration) =>
            Make(r, () => r.color, c => r.color = c, endValue, duration, Lerps.Col);

        public static Tweener DOFade(this SpriteRenderer r, float endValue, float duration) =>
            Make(r, () => r.color.a, a => { var c = r.color; c.a = a; r.color = c; }, endValue, duration, Lerps.F);
    }
}
