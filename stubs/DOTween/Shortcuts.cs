// Stand-in for DOTween's shortcut extensions (DG.Tweening ShortcutExtensions, DOTweenModuleSprite, DOTweenModuleUI).
using System;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration) =>
            TweenMath.To(target, duration, tw =>
            {
                Vector3 from = target.position;
                Vector3 to = tw.relative ? from + endValue : endValue;
                return e => target.position = TweenMath.Lerp(from, to, e);
            });

        public static Tweener DOMoveY(this Transform target, float endValue, float duration) =>
            TweenMath.Axis(target, endValue, duration, () => target.position.y,
                y => target.position = new Vector3(target.position.x, y, target.position.z));

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration) =>
            TweenMath.Axis(target, endValue, duration, () => target.localPosition.x,
                x => target.localPosition = new Vector3(x, target.localPosition.y, target.localPosition.z));

        /// <summary>Only FastBeyond360 exists: the local euler angles are tweened component by component.</summary>
        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode) =>
            TweenMath.To(target, duration, tw =>
            {
                Vector3 from = target.localEulerAngles;
                Vector3 to = tw.relative ? from + endValue : endValue;
                return e => target.localEulerAngles = TweenMath.Lerp(from, to, e);
            });

        public static Tweener DOScale(this Transform target, float endValue, float duration) =>
            TweenMath.To(target, duration, tw =>
            {
                Vector3 from = target.localScale;
                Vector3 end = new Vector3(endValue, endValue, endValue);
                Vector3 to = tw.relative ? from + end : end;
                return e => target.localScale = TweenMath.Lerp(from, to, e);
            });

        /// <summary>Shakes the local rotation by <paramref name="punch"/> degrees, <paramref name="vibrato"/> swings dying out, ending where it began.</summary>
        public static Tweener DOPunchRotation(this Transform target, Vector3 punch, float duration, int vibrato)
        {
            Tweener tween = TweenMath.To(target, duration, tw =>
            {
                Vector3 from = target.localEulerAngles;
                return e =>
                {
                    // The swing is a damped sine, sin(e·π·vibrato)·(1−e), and this signature takes
                    // no elasticity, unlike DOTween's DOPunchRotation with its optional vibrato
                    // and elasticity; with vibrato 4 and punch (0,0,20), at e = 0.125 the angle
                    // sits 20·1·0.875 = 17.5 degrees past its start.
                    float swing = (float)Math.Sin(e * Math.PI * Math.Max(1, vibrato)) * (1f - e);
                    target.localEulerAngles = from + punch * swing;
                };
            });
            tween.ease = Ease.Linear;
            return tween;
        }

        /// <summary>Kills the running tweens of this target, without completing them.</summary>
        public static void DOKill(this Component target) => TweenRunner.Kill(target);

        public static Tweener DOOrthoSize(this Camera target, float endValue, float duration) =>
            TweenMath.Axis(target, endValue, duration, () => target.orthographicSize, s => target.orthographicSize = s);
    }

    public static class DOTweenModuleSprite
    {
        public static Tweener DOColor(this SpriteRenderer target, Color endValue, float duration) =>
            TweenMath.ColorTo(target, endValue, duration, () => target.color, c => target.color = c);

        public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration) =>
            TweenMath.FadeTo(target, endValue, duration, () => target.color, c => target.color = c);
    }

    public static class DOTweenModuleUI
    {
        public static Tweener DOFade(this Graphic target, float endValue, float duration) =>
            TweenMath.FadeTo(target, endValue, duration, () => target.color, c => target.color = c);

        public static Tweener DOColor(this Image target, Color endValue, float duration) =>
            TweenMath.ColorTo(target, endValue, duration, () => target.color, c => target.color = c);

        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration) =>
            TweenMath.Axis(target, endValue, duration, () => target.anchoredPosition.x,
                x => target.anchoredPosition = new Vector2(x, target.anchoredPosition.y));

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration) =>
            TweenMath.Axis(target, endValue, duration, () => target.anchoredPosition.y,
                y => target.anchoredPosition = new Vector2(target.anchoredPosition.x, y));

        public static Tweener DOSizeDelta(this RectTransform target, Vector2 endValue, float duration) =>
            TweenMath.To(target, duration, tw =>
            {
                Vector2 from = target.sizeDelta;
                Vector2 to = tw.relative ? from + endValue : endValue;
                return e => target.sizeDelta = TweenMath.Lerp(from, to, e);
            });
    }

    internal static class TweenMath
    {
        internal static Tweener To(Object target, float duration, Func<Tweener, Action<float>> setup) =>
            TweenRunner.Add(new Tweener { target = target, duration = duration, setup = setup });

        /// <summary>One coordinate, read by get and written by set, from its value at the start to endValue (by it, when relative).</summary>
        internal static Tweener Axis(Object target, float endValue, float duration, Func<float> get, Action<float> set) =>
            To(target, duration, tw =>
            {
                float from = get();
                float to = tw.relative ? from + endValue : endValue;
                return e => set(Lerp(from, to, e));
            });

        internal static Tweener ColorTo(Object target, Color endValue, float duration, Func<Color> get, Action<Color> set) =>
            To(target, duration, tw =>
            {
                Color from = get();
                // SetRelative is ignored here: the colour always runs to endValue itself, whereas
                // DOTween's colour tweens add endValue to the start colour when relative.
                return e => set(Lerp(from, endValue, e));
            });

        /// <summary>The alpha alone, from its value at the start to endValue.</summary>
        internal static Tweener FadeTo(Object target, float endValue, float duration, Func<Color> get, Action<Color> set) =>
            To(target, duration, tw =>
            {
                Color from = get();
                return e => set(WithAlpha(from, Lerp(from.a, endValue, e)));
            });

        internal static float Lerp(float a, float b, float t) => a + (b - a) * t;
        internal static Vector2 Lerp(Vector2 a, Vector2 b, float t) => new Vector2(Lerp(a.x, b.x, t), Lerp(a.y, b.y, t));
        internal static Vector3 Lerp(Vector3 a, Vector3 b, float t) =>
            new Vector3(Lerp(a.x, b.x, t), Lerp(a.y, b.y, t), Lerp(a.z, b.z, t));
        internal static Color Lerp(Color a, Color b, float t) =>
            new Color(Lerp(a.r, b.r, t), Lerp(a.g, b.g, t), Lerp(a.b, b.b, t), Lerp(a.a, b.a, t));
        internal static Color WithAlpha(Color c, float alpha) => new Color(c.r, c.g, c.b, alpha);
    }
}
