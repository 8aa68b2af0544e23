// Stand-in for DOTween's DOTween, TweenSettingsExtensions and TweenExtensions (DG.Tweening): creation, options, Kill.
namespace DG.Tweening
{
    public static class DOTween
    {
        public static Sequence Sequence() => TweenRunner.Add(new Sequence());
    }

    /// <summary>Options take effect when set before the tween starts (the same frame it is made, as the scripts do).</summary>
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.delay = delay;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onUpdate = action;
            return t;
        }

        /// <summary>The end value is taken as an offset from the start value.</summary>
        public static T SetRelative<T>(this T t) where T : Tween
        {
            t.relative = true;
            return t;
        }

        /// <summary>-1 loops forever; each loop restarts from the start values.</summary>
        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            t.loops = loops;
            return t;
        }

        public static Sequence Append(this Sequence s, Tween t)
        {
            s.AppendItem(t);
            return s;
        }
    }

    public static class TweenExtensions
    {
        /// <summary>Stops the tween where it is; with <paramref name="complete"/> it jumps to the end and calls OnComplete first.</summary>
        public static void Kill(this Tween t, bool complete = false) => t.KillTween(complete);
    }
}
