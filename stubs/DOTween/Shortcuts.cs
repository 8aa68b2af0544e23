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
            TweenMath.To(target, duration, tw =>
            {
                float from = target.position.y;
                float to = tw.relative ? from + endValue : endValue;
                return e =>
                {
                    Vector3 p = target.position;
                    p.y = TweenMath.Lerp(from, to, e);
                    target.position = p;
                };
            });

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration) =>
            TweenMath.To(target, duration, tw =>
            {
                float from = target.localPosition.x;
                float to = tw.relative ? from + endValue : endValue;
                return e =>
                {
                    Vector3 p = target.localPosition;
                    p.x = TweenMath.Lerp(from, to, e);
                    target.localPosition = p;
                };
            });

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
                    float swing = (float)Math.Sin(e * Math.PI * Math.Max(1, vibrato)) * (1f - e);
                    target.localEulerAngles = from + punch * swing;
                };
            });
            tween.ease = Ease.Linear;
            return tween;
        }

        public static Tweener DOOrthoSize(this Camera target, float endValue, float duration) =>
            TweenMath.To(target, duration, tw =>
            {
                float from = target.orthographicSize;
                float to = tw.relative ? from + endValue : endValue;
                return e => target.orthographicSize = TweenMath.Lerp(from, to, e);
            });
    }

    public static class DOTweenModuleSprite
    {
        public static Tweener DOColor(this SpriteRenderer target, Color endValue, float duration) =>
            TweenMath.To(target, duration, tw =>
            {
                Color from = target.color;
                return e => target.color = TweenMath.Lerp(from, endValue, e);
            });

        public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration) =>
            TweenMath.To(target, duration, tw =>
            {
                Color from = target.color;
                return e => target.color = TweenMath.WithAlpha(from, TweenMath.Lerp(from.a, endValue, e));
            });
    }

    public static class DOTweenModuleUI
    {
        public static Tweener DOFade(this Graphic target, float endValue, float duration) =>
            TweenMath.To(target, duration, tw =>
            {
                Color from = target.color;
                return e => target.color = TweenMath.WithAlpha(from, TweenMath.Lerp(from.a, endValue, e));
            });

        public static Tweener DOColor(this Image target, Color endValue, float duration) =>
            TweenMath.To(target, duration, tw =>
            {
                Color from = target.color;
                return e => target.color = TweenMath.Lerp(from, endValue, e);
            });

        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration) =>
            TweenMath.To(target, duration, tw =>
            {
                float from = target.anchoredPosition.x;
                float to = tw.relative ? from + endValue : endValue;
                return e =>
                {
                    Vector2 p = target.anchoredPosition;
                    p.x = TweenMath.Lerp(from, to, e);
                    target.anchoredPosition = p;
                };
            });

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration) =>
            TweenMath.To(target, duration, tw =>
            {
                float from = target.anchoredPosition.y;
                float to = tw.relative ? from + endValue : endValue;
                return e =>
                {
                    Vector2 p = target.anchoredPosition;
                    p.y = TweenMath.Lerp(from, to, e);
                    target.anchoredPosition = p;
                };
            });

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

        internal static float Lerp(float a, float b, float t) => a + (b - a) * t;
        internal static Vector2 Lerp(Vector2 a, Vector2 b, float t) => new Vector2(Lerp(a.x, b.x, t), Lerp(a.y, b.y, t));
        internal static Vector3 Lerp(Vector3 a, Vector3 b, float t) =>
            new Vector3(Lerp(a.x, b.x, t), Lerp(a.y, b.y, t), Lerp(a.z, b.z, t));
        internal static Color Lerp(Color a, Color b, float t) =>
            new Color(Lerp(a.r, b.r, t), Lerp(a.g, b.g, t), Lerp(a.b, b.b, t), Lerp(a.a, b.a, t));
        internal static Color WithAlpha(Color c, float alpha) => new Color(c.r, c.g, c.b, alpha);
    }
}
