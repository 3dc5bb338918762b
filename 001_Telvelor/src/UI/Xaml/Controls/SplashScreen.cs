/*
 * Shows a templated splash overlay that plays StartupAnimation when loaded and, on Close, runs
 * CloseAnimation before hiding itself. CleanUp is reached when that storyboard completes, or
 * directly when there is none. It collapses the control, unhooks the handler, drops both
 * storyboards and clears Template, so OnApplyTemplate finds nothing to set up afterwards.
 */
using Windows.Foundation;
using Windows.ApplicationModel;
using Windows.UI.Core;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Controls.Primitives;
using Windows.UI.Xaml.Data;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Media.Animation;
using Windows.UI.Xaml.Navigation;

// The Templated Control 项模板在 http://go.microsoft.com/fwlink/?LinkId=234235 上提供

namespace Telvelor.UI.Xaml.Controls
{
    public sealed class SplashScreen : Control
    {
        private Storyboard startupAnimation;
        private Storyboard closeAnimation;

        public SplashScreen()
        {
            this.DefaultStyleKey = typeof(SplashScreen);
            this.Loaded += OnLoaded;
        }

        protected override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            if (this.Template == null)
                return;

            var splashGrid = GetTemplateChild("SplashGrid") as Grid;

            startupAnimation = splashGrid.Resources["StartupAnimation"] as Storyboard;
            closeAnimation = splashGrid.Resources["CloseAnimation"] as Storyboard;

            closeAnimation.Completed += OnCloseAnimationCompleted;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            if (startupAnimation != null)
                startupAnimation.Begin();
        }

        private void OnCloseAnimationCompleted(object sender, object e)
        {
            CleanUp();
        }

        public void Close()
        {
            if (closeAnimation != null)
            {
                var animation = GetTemplateChild("RGT_EFrame") as DoubleKeyFrame;
                // The end key frame is set to the negated height at run time, for example -768 for
                // a 768-high control, so the close storyboard's target value tracks the current
                // height.
                animation.Value = this.ActualHeight * -1;
                closeAnimation.Begin();
            }
            else
            {
                CleanUp();
            }
        }

        private void CleanUp()
        {
            // In the designer the splash stays visible and keeps its template.
            if (DesignMode.DesignModeEnabled)
                return;

            this.Visibility = Visibility.Collapsed;
            // Close reaches here without a storyboard when the template has none or is gone.
            if (closeAnimation != null)
                closeAnimation.Completed -= OnCloseAnimationCompleted;
            closeAnimation = null;
            startupAnimation = null;
            // Clearing Template removes the template's visual tree; the control stays collapsed,
            // and a later Close finds closeAnimation null and goes straight to CleanUp.
            this.Template = null;
        }
    }
}
