// Stands in for the DOTween tweening library (DG.Tweening): the DO... shortcut extensions on engine
// components that the scripts in src/ call (Transform, RectTransform, Image, Text, SpriteRenderer) and
// Component.DOKill. Written from the callers in src/ (called members only).
// Each shortcut makes a Tweener whose target is the component it was called on; the start value is read
// when the tween starts. Shake and punch move around the start value and end back on it (a fixed,
// repeatable pattern: they draw nothing from UnityEngine.Random, so the game's random stream is untouched).
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        // ---------------- helpers ----------------

        static float Lerp(float a, float b, float t) => a + (b - a) * t;
        static Vector3 Lerp(Vector3 a, Vector3 b, float t) => new Vector3(Lerp(a.x, b.x, t), Lerp(a.y, b.y, t), Lerp(a.z, b.z, t));
        static Color Lerp(Color a, Color b, float t) => new Color(Lerp(a.r, b.r, t), Lerp(a.g, b.g, t), Lerp(a.b, b.b, t), Lerp(a.a, b.a, t));
        static float Snap(float v, bool snapping) => snapping ? (float)Math.Round(v) : v;

        /// <summary>A tween of one float, read by get at the start and written by set (exactly end at the end).</summary>
        static Tweener Float(UnityEngine.Object target, float duration, Func<float> get, Action<float> set, float end, bool snapping = false)
            => new Tweener(target, duration, () =>
            {
                float start = get();
                return e => set(e == 1f ? end : e == 0f ? start : Snap(Lerp(start, end, e), snapping));
            });

        static Tweener Vector(UnityEngine.Object target, float duration, Func<Vector3> get, Action<Vector3> set, Vector3 end, bool snapping = false)
            => new Tweener(target, duration, () =>
            {
                Vector3 start = get();
                return e =>
                {
                    if (e == 1f) { set(end); return; }
                    if (e == 0f) { set(start); return; }
                    var v = Lerp(start, end, e);
                    set(new Vector3(Snap(v.x, snapping), Snap(v.y, snapping), Snap(v.z, snapping)));
                };
            });

        static Tweener ColorTween(UnityEngine.Object target, float duration, Func<Color> get, Action<Color> set, Color end)
            => new Tweener(target, duration, () =>
            {
                Color start = get();
                return e => set(e == 1f ? end : e == 0f ? start : Lerp(start, end, e));
            });

        static Tweener Fade(UnityEngine.Object target, float duration, Func<Color> get, Action<Color> set, float endAlpha)
            => Float(target, duration, () => get().a, a => { var c = get(); c.a = a; set(c); }, endAlpha);

        /// <summary>A back-and-forth offset around the start value, ending back on it (t = 0..1).</summary>
        static Vector3 ShakeOffset(float t, float strength, int vibrato, bool fadeOut)
        {
            if (t <= 0f || t >= 1f) return new Vector3(0, 0, 0);
            float phase = t * Math.Max(1, vibrato);
            int step = (int)phase;
            float angle = step * 2.3999632f;                 // a new direction each shake (golden angle)
            float amount = strength * (float)Math.Sin((phase - step) * Math.PI) * (fadeOut ? 1f - t : 1f);
            return new Vector3(amount * (float)Math.Cos(angle), amount * (float)Math.Sin(angle), 0f);
        }

        static Tweener Shake(UnityEngine.Object target, float duration, Func<Vector3> get, Action<Vector3> set,
            float strength, int vibrato, bool snapping, bool fadeOut)
            => new Tweener(target, duration, () =>
            {
                Vector3 start = get();
                return e =>
                {
                    if (e == 1f || e == 0f) { set(start); return; }
                    var v = start + ShakeOffset(e, strength, vibrato, fadeOut);
                    set(new Vector3(Snap(v.x, snapping), Snap(v.y, snapping), Snap(v.z, snapping)));
                };
            }, Ease.Linear);

        // ---------------- Transform ----------------

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
            => Vector(target, duration, () => target.localScale, v => target.localScale = v, endValue);

        public static Tweener DOScale(this Transform target, float endValue, float duration)
            => target.DOScale(new Vector3(endValue, endValue, endValue), duration);

        public static Tweener DOScaleX(this Transform target, float endValue, float duration)
            => Float(target, duration, () => target.localScale.x, x => { var s = target.localScale; s.x = x; target.localScale = s; }, endValue);

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
            => Vector(target, duration, () => target.position, v => target.position = v, endValue, snapping);

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
            => Vector(target, duration, () => target.localPosition, v => target.localPosition = v, endValue, snapping);

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
            => Float(target, duration, () => target.localPosition.x, x => { var p = target.localPosition; p.x = x; target.localPosition = p; }, endValue, snapping);

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
            => Float(target, duration, () => target.localPosition.y, y => { var p = target.localPosition; p.y = y; target.localPosition = p; }, endValue, snapping);

        /// <summary>Rotates to the world euler angles endValue. Fast: each angle the short way round;
        /// FastBeyond360: from the current angles to endValue as given (0 to -360 is one full turn).</summary>
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
            => new Tweener(target, duration, () =>
            {
                Vector3 start = target.eulerAngles;
                Vector3 end = endValue;
                if (mode == RotateMode.Fast)
                    end = new Vector3(start.x + ShortDelta(start.x, end.x), start.y + ShortDelta(start.y, end.y), start.z + ShortDelta(start.z, end.z));
                return e => target.rotation = Quaternion.Euler(e == 1f ? endValue : e == 0f ? start : Lerp(start, end, e));
            });

        static float ShortDelta(float from, float to)
        {
            float d = (to - from) % 360f;
            if (d > 180f) d -= 360f;
            if (d < -180f) d += 360f;
            return d;
        }

        /// <summary>Shakes the local position around its start value and ends on it.</summary>
        public static Tweener DOShakePosition(this Transform target, float duration, float strength = 1f, int vibrato = 10,
            float randomness = 90f, bool snapping = false, bool fadeOut = true)
            => Shake(target, duration, () => target.localPosition, v => target.localPosition = v, strength, vibrato, snapping, fadeOut);

        /// <summary>Shakes the scale around its start value and ends on it.</summary>
        public static Tweener DOShakeScale(this Transform target, float duration, float strength = 1f, int vibrato = 10,
            float randomness = 90f, bool fadeOut = true)
            => Shake(target, duration, () => target.localScale, v => target.localScale = v, strength, vibrato, false, fadeOut);

        /// <summary>Pushes the scale by punch and springs back to the start value, swinging vibrato times.</summary>
        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
            => new Tweener(target, duration, () =>
            {
                Vector3 start = target.localScale;
                return e =>
                {
                    if (e == 1f || e == 0f) { target.localScale = start; return; }
                    float swing = (float)Math.Sin(e * Math.PI * (Math.Max(0, vibrato) + 1));
                    if (swing < 0f) swing *= Math.Max(0f, Math.Min(1f, elasticity));
                    target.localScale = start + punch * (swing * (1f - e));
                };
            }, Ease.Linear);

        // ---------------- RectTransform ----------------

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
            => Vector(target, duration, () => target.anchoredPosition, v => target.anchoredPosition = v, endValue, snapping);

        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration, bool snapping = false)
            => Float(target, duration, () => target.anchoredPosition.x, x => { var p = target.anchoredPosition; p.x = x; target.anchoredPosition = p; }, endValue, snapping);

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration, bool snapping = false)
            => Float(target, duration, () => target.anchoredPosition.y, y => { var p = target.anchoredPosition; p.y = y; target.anchoredPosition = p; }, endValue, snapping);

        // ---------------- colors (Image, Text, SpriteRenderer) ----------------

        public static Tweener DOFade(this Image target, float endValue, float duration)
            => Fade(target, duration, () => target.color, c => target.color = c, endValue);

        public static Tweener DOFade(this Text target, float endValue, float duration)
            => Fade(target, duration, () => target.color, c => target.color = c, endValue);

        public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration)
            => Fade(target, duration, () => target.color, c => target.color = c, endValue);

        public static Tweener DOColor(this Image target, Color endValue, float duration)
            => ColorTween(target, duration, () => target.color, c => target.color = c, endValue);

        public static Tweener DOColor(this Text target, Color endValue, float duration)
            => ColorTween(target, duration, () => target.color, c => target.color = c, endValue);

        // ---------------- kill by target ----------------

        /// <summary>Kills the tweens made on this component (not those nested in a Sequence: kill the Sequence)
        /// without completing them: no OnComplete. Returns how many were killed.</summary>
        public static int DOKill(this Component target) => TweenManager.KillTarget(target);
    }
}
