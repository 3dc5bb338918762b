/*
 * Tab control bound to an AppRibbon through the Ribbon dependency property. When the ribbon is
 * replaced, the change callback moves the header-click subscription from the old ribbon to the new
 * one and hides the new ribbon's search button, so subclasses respond to header clicks by
 * overriding OnHeaderClicked.
 */
using Telvelor.ApplicationModel.Navigation;
using Telvelor.UI.Xaml.Controls;
using Windows.ApplicationModel;
using Windows.System;
using Windows.UI.Core;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;

namespace Telvelor.UI.Xaml
{
    public class TabbedFrame : TabControl
    {
        #region Ribbon (AppRibbon)

        public static readonly DependencyProperty RibbonProperty =
            DependencyProperty.Register("Ribbon",
                                        typeof(AppRibbon),
                                        typeof(TabbedFrame),
                                        new PropertyMetadata(null, OnRibbonPropertyChanged));

        private static void OnRibbonPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
            => ((TabbedFrame)d).OnRibbonChanged((AppRibbon)e.OldValue, (AppRibbon)e.NewValue);

        /// <summary>
        /// The old ribbon is detached first so a discarded ribbon no longer raises clicks into this
        /// control; either value may be null when the property is first set or cleared.
        /// </summary>
        private void OnRibbonChanged(AppRibbon oldValue, AppRibbon newValue)
        {
            if (oldValue != null)
            {
                oldValue.HeaderClicked -= this.OnHeaderClicked;
            }

            if (newValue != null)
            {
                newValue.SearchButtonVisibility = Visibility.Collapsed;
                newValue.HeaderClicked += this.OnHeaderClicked;
            }
        }

        public AppRibbon Ribbon
        {
            get { return (AppRibbon)GetValue(RibbonProperty); }
            set { SetValue(RibbonProperty, value); }
        }

        /// <summary>
        /// Empty hook for subclasses, run on header clicks of the ribbon currently assigned.
        /// </summary>
        protected virtual void OnHeaderClicked(object sender, RoutedEventArgs e)
        {
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            if (!DesignMode.DesignModeEnabled)
            {
                
            }
        }

        #endregion
    }
}
