/*
 * Extends Button so its visual state follows its attached flyout: whenever the Flyout property
 * changes, handlers move from the old flyout to the new one, and each Opened or Closed moves the
 * button to FlyoutOpened or FlyoutClosed.
 */
using Telvelor.UI.Xaml;
using Windows.Foundation;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Controls.Primitives;

namespace Telvelor.UI.Xaml.Controls
{
    [TemplateVisualState(Name = "FlyoutClosed", GroupName = "FlyoutStates")]
    [TemplateVisualState(Name = "FlyoutOpened", GroupName = "FlyoutStates")]
    public class FlyoutAwareButton : Button
    {
        public FlyoutAwareButton()
        {
            this.DefaultStyleKey = typeof(FlyoutAwareButton);

            // Handlers leave the previous flyout before joining the new one, so a swapped-out
            // flyout no longer changes this button's state; transitions run without animation.
            new PropertyChangeEventSource<FlyoutBase>(this, "Flyout").ValueChanged += (s, e) =>
            {
                if (e.OldValue != null)
                {
                    e.OldValue.Closed -= OnFlyoutClosed;
                    e.OldValue.Opened -= OnFlyoutOpened;
                }
                if (e.NewValue != null)
                {
                    e.NewValue.Closed += OnFlyoutClosed;
                    e.NewValue.Opened += OnFlyoutOpened;
                }
            };
        }

        private void OnFlyoutClosed(object sender, object e)
        {
            VisualStateManager.GoToState(this, "FlyoutClosed", false);
        }

        private void OnFlyoutOpened(object sender, object e)
        {
            VisualStateManager.GoToState(this, "FlyoutOpened", false);
        }
    }
}
