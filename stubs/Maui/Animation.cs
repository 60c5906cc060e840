// Stands in for MAUI's animations (Microsoft.Maui.Controls, Microsoft.Maui.Animations): each runs for its length on
// the main thread's ticks and never finishes at once.
using System.Diagnostics;
using Microsoft.Maui.Animations;

namespace Microsoft.Maui.Animations
{
    public static class Ticker
    {
        // Calls step with the part of the length gone by, from after one tick to 1.
        public static async Task Run(uint rate, uint length, Action<double> step)
        {
            var clock = Stopwatch.StartNew();
            double progress;
            do
            {
                await Task.Delay((int)Math.Max(1, rate));
                progress = Math.Min(1, clock.Elapsed.TotalMilliseconds / Math.Max(1, length));
                step(progress);
            }
            while (progress < 1);
        }
    }
}

namespace Microsoft.Maui.Controls
{
    public class Animation
    {
        readonly Action<double> _callback;
        readonly double _start;
        readonly double _end;
        readonly Easing _easing;
        readonly List<(double Begin, double Finish, Animation Animation)> _children = new();

        public Animation()
        {
        }

        public Animation(Action<double> callback, double start = 0, double end = 1, Easing easing = null)
        {
            _callback = callback;
            _start = start;
            _end = end;
            _easing = easing ?? Easing.Linear;
        }

        public void Add(double beginAt, double finishAt, Animation animation) => _children.Add((beginAt, finishAt, animation));

        void Step(double progress)
        {
            _callback?.Invoke(_start + (_end - _start) * _easing.Ease(progress));
            foreach (var (begin, finish, animation) in _children.Where(c => progress >= c.Begin))
                animation.Step(Math.Min(1, (progress - begin) / (finish - begin)));
        }

        /// <summary>
        /// Owner and name are ignored here, so a second Commit under the same name runs alongside
        /// the first. MAUI aborts the running animation of that name on the owner before it starts
        /// the new one.
        /// </summary>
        public async void Commit(IAnimatable owner, string name, uint rate = 16, uint length = 250, Easing easing = null,
            Action<double, bool> finished = null, Func<bool> repeat = null)
        {
            do
            {
                await Ticker.Run(rate, length, t => Step((easing ?? Easing.Linear).Ease(t)));
                finished?.Invoke(1, false);
            }
            while (repeat?.Invoke() == true);
        }
    }

    public static class ViewExtensions
    {
        public static Task<bool> FadeTo(this VisualElement view, double opacity, uint length = 250, Easing easing = null)
        {
            var from = view.Opacity;
            return Animate(length, easing, t => view.Opacity = from + (opacity - from) * t);
        }

        public static Task<bool> TranslateTo(this VisualElement view, double x, double y, uint length = 250, Easing easing = null)
        {
            var (fromX, fromY) = (view.TranslationX, view.TranslationY);
            return Animate(length, easing, t =>
            {
                view.TranslationX = fromX + (x - fromX) * t;
                view.TranslationY = fromY + (y - fromY) * t;
            });
        }

        // False: the animation ran to its end and was not cancelled.
        static async Task<bool> Animate(uint length, Easing easing, Action<double> apply)
        {
            await Ticker.Run(16, length, t => apply((easing ?? Easing.Linear).Ease(t)));
            return false;
        }
    }
}
