/*
 * A header for a single tab. It shows Header, switches between the Selected, Unselected,
 * PointerOver and Normal visual states, and has a close button that raises CloseRequest.
 * IsSelected and CanClose are set from outside, by TabHeader and by bindings. CanClose shows or
 * hides the close button once the template provides it, and the close button only raises
 * CloseRequest while CanClose is true.
 */
using System;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Input;

namespace Telvelor.UI.Xaml.Controls
{
    [TemplateVisualState(GroupName = "SelectionStates", Name = "Selected")]
    [TemplateVisualState(GroupName = "SelectionStates", Name = "Unselected")]
    public class TabHeaderItem : Control
    {
        public TabHeaderItem()
        {
            base.DefaultStyleKey = typeof(TabHeaderItem);
        }

        public static readonly DependencyProperty IsSelectedProperty = DependencyProperty.Register("IsSelected", typeof(bool), typeof(TabHeaderItem), new PropertyMetadata(false, OnIsSelectedPropertyChanged));

        public bool IsSelected
        {
            get { return (bool)GetValue(IsSelectedProperty); }
            set { SetValue(IsSelectedProperty, value); }
        }

        private static void OnIsSelectedPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((TabHeaderItem)d).OnIsSelectedChanged((bool)e.NewValue);
        }

        /// <summary>
        /// true moves to "Selected" and false to "Unselected", without transitions.
        /// </summary>
        private void OnIsSelectedChanged(bool newValue)
        {
            if (newValue)
            {
                GotoState("Selected");
            }
            else
            {
                GotoState("Unselected");
            }
        }

        /// <summary>
        /// Has no change callback; the template shows whatever value is set or bound here.
        /// </summary>
        public static readonly DependencyProperty HeaderProperty = DependencyProperty.Register("Header", typeof(object), typeof(TabHeaderItem), new PropertyMetadata(null));

        public object Header
        {
            get { return GetValue(HeaderProperty); }
            set { SetValue(HeaderProperty, value); }
        }

        public static readonly DependencyProperty HeaderTemplateProperty = DependencyProperty.Register("HeaderTemplate", typeof(DataTemplate), typeof(TabHeaderItem), new PropertyMetadata(null));


        public DataTemplate HeaderTemplate
        {
            get { return (DataTemplate)GetValue(HeaderTemplateProperty); }
            set { SetValue(HeaderTemplateProperty, value); }
        }

        /// <summary>
        /// Defaults to true, so the close button is shown unless this is bound or set to false.
        /// </summary>
        public static readonly DependencyProperty CanCloseProperty = DependencyProperty.Register("CanClose", typeof(bool), typeof(TabHeaderItem), new PropertyMetadata(true, OnCanClosePropertyChanged));

        public bool CanClose
        {
            get { return (bool)GetValue(CanCloseProperty); }
            set { SetValue(CanCloseProperty, value); }
        }

        private static void OnCanClosePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((TabHeaderItem)d).OnCanCloseChanged((bool)e.NewValue);
        }

        /// <summary>
        /// Before the template is applied, _CloseButton is null and nothing happens here;
        /// OnApplyTemplate then applies the current value.
        /// </summary>
        private void OnCanCloseChanged(bool newValue)
        {
            if(_CloseButton != null)
            {
                if(newValue)
                {
                    _CloseButton.Visibility = Visibility.Visible;
                }
                else
                {
                    _CloseButton.Visibility = Visibility.Collapsed;
                }
            }
        }

        private Button _CloseButton;

        protected override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // Without a "CloseButton" part, the header cannot raise CloseRequest.
            _CloseButton = GetTemplateChild("CloseButton") as Button;
            if (_CloseButton != null)
            {
                _CloseButton.Click += OnCloseButtonClick;
                if(CanClose)
                {
                    _CloseButton.Visibility = Visibility.Visible;
                }
                else
                {
                    _CloseButton.Visibility = Visibility.Collapsed;
                }
            }

            // Only the selected state is applied here; an unselected item stays in the template's
            // default state until something changes.
            if (IsSelected)
            {
                GotoState("Selected");
            }
        }

        private EventHandler _CloseRequest;
        /// <summary>
        /// Occurs when the header requests the element be closed
        /// </summary>
        public event EventHandler CloseRequest
        {
            add
            {
                _CloseRequest += value;
            }
            remove
            {
                _CloseRequest -= value;
            }
        }/// <summary>
        /// Handles the Click event of the _CloseButton control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void OnCloseButtonClick(object sender, RoutedEventArgs e)
        {
            // Checked again on click, so a button that is visible but disabled by CanClose raises
            // nothing.
            if (!CanClose)
                return;

            if (_CloseRequest != null)
                _CloseRequest(this, EventArgs.Empty);
        }


        /// <summary>
        ///     Invoked before the <see cref="E:System.Windows.UIElement.PointerEntered" /> event occurs.
        /// </summary>
        /// <param name="e">Event data for the event.</param>
        protected override void OnPointerEntered(PointerRoutedEventArgs e)
        {
            this.GotoState("PointerOver");
        }

        /// <summary>
        ///     Invoked before the <see cref="E:System.Windows.UIElement.PointerExited" /> event occurs.
        /// </summary>
        /// <param name="e">Event data for the event.</param>
        protected override void OnPointerExited(PointerRoutedEventArgs e)
        {
            // Leaving the pointer returns to "Selected" for a selected item and to "Normal"
            // otherwise, not to "Unselected".
            if (IsSelected)
            {
                GotoState("Selected");
            }
            else
            {
                GotoState("Normal");
            }
        }

        /// <summary>
        /// Every state change is made without visual transitions.
        /// </summary>
        private void GotoState(string state)
        {
            VisualStateManager.GoToState(this, state, false);
        }
    }
}
