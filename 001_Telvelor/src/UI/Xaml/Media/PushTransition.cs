using System;
using System.Threading.Tasks;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Media.Animation;

namespace Telvelor.UI.Xaml.Media
{
    /// <summary>
    /// Slides two side-by-side elements together, the new one pushing the old one out, and
    /// completes when the slide ends. The elements are moved only by their render transforms, so
    /// their layout stays as it was; the transforms return to zero at the end, for the caller to
    /// arrange the new element where the old one was.
    /// </summary>
    public class PushTransition
    {
        private static readonly TimeSpan Duration = TimeSpan.FromMilliseconds(300);

        /// <summary>
        /// The new element lies right of the old one: both move left by the old one's width.
        /// </summary>
        public Task TransitionForward(UIElement from, UIElement to)
        {
            return Push(from, to, -from.RenderSize.Width);
        }

        /// <summary>
        /// The new element lies left of the old one: both move right by the new one's width.
        /// </summary>
        public Task TransitionBackward(UIElement from, UIElement to)
        {
            return Push(from, to, to.RenderSize.Width);
        }

        private Task Push(UIElement from, UIElement to, double offset)
        {
            var completion = new TaskCompletionSource<object>();
            var storyboard = new Storyboard();
            AddSlide(storyboard, from, offset);
            AddSlide(storyboard, to, offset);
            storyboard.Completed += (s, e) =>
            {
                // The caller's continuation runs first, so the elements are re-arranged before the
                // transforms jump back.
                completion.SetResult(null);
                storyboard.Stop();
            };
            storyboard.Begin();
            return completion.Task;
        }

        private void AddSlide(Storyboard storyboard, UIElement element, double offset)
        {
            var transform = new TranslateTransform();
            element.RenderTransform = transform;

            var animation = new DoubleAnimation
            {
                From = 0,
                To = offset,
                Duration = Duration,
                EasingFunction = new CubicEase { EasingMode = EasingMode.EaseOut }
            };
            Storyboard.SetTarget(animation, transform);
            Storyboard.SetTargetProperty(animation, "X");
            storyboard.Children.Add(animation);
        }
    }
}
