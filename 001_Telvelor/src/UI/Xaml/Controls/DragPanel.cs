/*
 * A content control that the user moves by dragging and that raises itself above its siblings when
 * pressed or when its visibility changes. Left and Top hold its position, and each change asks the
 * parent for a new measure pass; the parent is taken on Loaded and dropped on Unloaded.
 * OnApplyTemplate wires dragging to the part returned by the virtual FindDragSource, and CanDrag
 * later hooks or unhooks it.
 */
using System;
using Windows.UI.Xaml.Controls;

using Windows.Foundation;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Data;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;
namespace Telvelor.UI.Xaml.Controls
{
    public class DragPanel : ContentControl
    {
        FrameworkElement rootElement;
        /// <summary>
        /// Null before loading, after unloading or when Parent is not a FrameworkElement; while
        /// null, BringToFront returns at once and Left/Top changes only store their value.
        /// </summary>
        internal FrameworkElement ParentElement;
        public static readonly DependencyProperty LeftProperty =
            DependencyProperty.Register("Left", typeof(double), typeof(DragPanel), new PropertyMetadata(0.0, OnLeftPropertyChanged));

        public static readonly DependencyProperty TopProperty =
            DependencyProperty.Register("Top", typeof(double), typeof(DragPanel), new PropertyMetadata(0.0, OnTopPropertyChanged));

        public static readonly DependencyProperty CanDragProperty =
            DependencyProperty.Register("CanDrag", typeof(bool), typeof(DragPanel), new PropertyMetadata(true, OnCanDragPropertyChanged));

        public static readonly DependencyProperty CanResizeProperty =
            DependencyProperty.Register("CanResize", typeof(bool), typeof(DragPanel), new PropertyMetadata(true));

        public DragPanel()
        {
            // Selects the default style keyed on DragPanel; a subclass constructor runs after this
            // one and can replace the key.
            this.DefaultStyleKey = typeof(DragPanel);
            this.Loaded += OnLoaded;
            this.Unloaded += OnUnloaded;
            // A panel that is shown again comes up above its siblings.
            new PropertyChangeEventSource<Visibility>(this, "Visibility").ValueChanged += OnVisibilityChanged;
        }

        void OnLoaded(object sender, RoutedEventArgs e)
        {
            ParentElement = base.Parent as FrameworkElement;
        }
        void OnUnloaded(object sender, RoutedEventArgs e)
        {
            ParentElement = null;
        }

        void OnVisibilityChanged(object sender, PropertyChangedEventArgs<Visibility> e)
        {
            BringToFront();
        }
        #region Left & Top Property
        public double Left
        {
            get { return (double)GetValue(LeftProperty); }
            set { SetValue(LeftProperty, value); }
        }
        static void OnLeftPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((DragPanel)d).OnLeftChanged((double)e.NewValue);
        }
        void OnLeftChanged(double newValue)
        {
            if (ParentElement != null)
            {
                // This schedules a new layout pass on the parent, so a parent that places children
                // by Left and Top picks up the change.
                ParentElement.InvalidateMeasure();
            }
        }

        public double Top
        {
            get { return (double)GetValue(TopProperty); }
            set { SetValue(TopProperty, value); }
        }
        static void OnTopPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((DragPanel)d).OnTopChanged((double)e.NewValue);
        }
        void OnTopChanged(double newValue)
        {
            if (ParentElement != null)
            {
                ParentElement.InvalidateMeasure();
            }
        }
        #endregion



        public bool CanDrag
        {
            get { return (bool)GetValue(CanDragProperty); }
            set { SetValue(CanDragProperty, value); }
        }
        static void OnCanDragPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((DragPanel)d).OnCanDragChanged((bool)e.NewValue);
        }
        void OnCanDragChanged(bool newValue)
        {
            // Runs only when the value actually changes. Before the template is applied
            // FindDragSource finds no part, so hooking does nothing until OnApplyTemplate.
            if (newValue)
            {
                HookDragSource();
            }
            else
            {
                UnhookDragSource();
            }
        }
        public bool CanResize
        {
            get { return (bool)GetValue(CanResizeProperty); }
            set { SetValue(CanResizeProperty, value); }
        }

        protected override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // If the template's root part is missing or is not a Border, no pointer handler is
            // attached and presses no longer bring the panel to front.
            rootElement = GetTemplateChild("PART_RootBorder") as Border;
            if (rootElement != null)
            {
                rootElement.PointerPressed += OnRootElementPointerPressed;
            }
            ResizeBorder b = GetTemplateChild("ResizeBorder") as ResizeBorder;
            if (b != null)
            {
                b.HostDargPanel = this;
                // A binding keeps the resize border's Visibility following later CanResize changes
                // through the converter, not just the value at template time.
                Binding binding = new Binding();
                binding.Source = this;
                binding.Path = new PropertyPath("CanResize");
                binding.Converter = new Telvelor.UI.Converters.BooleanToVisibilityConverter();
                b.SetBinding(VisibilityProperty, binding);
            }
            if (CanDrag)
            {
                HookDragSource();
            }
        }

        FrameworkElement dragSource;
        /// <summary>
        /// LayoutWindow overrides this to return its title part, so only the title starts a drag
        /// there.
        /// </summary>
        protected virtual FrameworkElement FindDragSource()
        {
            return GetTemplateChild("PART_Content") as FrameworkElement;
        }
        void HookDragSource()
        {
            // The field keeps the element last hooked so that UnhookDragSource detaches from that
            // same element.
            dragSource = FindDragSource();
            if (dragSource != null)
            {
                // Without the translate modes the element raises no translation deltas;
                // TranslateInertia keeps deltas coming after release with IsInertial set.
                dragSource.ManipulationMode = ManipulationModes.TranslateX | ManipulationModes.TranslateY | ManipulationModes.TranslateInertia;
                dragSource.ManipulationStarting += OnDragManipulationStarting;
                dragSource.ManipulationDelta += OnDragMnipulationDelta;
            }
        }
        void UnhookDragSource()
        {
            if (dragSource != null)
            {
                dragSource.ManipulationStarting -= OnDragManipulationStarting;
                dragSource.ManipulationDelta -= OnDragMnipulationDelta;
            }
        }

        /// <summary>
        /// Shifts every sibling above this panel down one step, then places this panel at the child
        /// count, or above the highest index left if that is higher, so it ends on top. Example:
        /// with three children at 0, 1 and 2 and this one at 0, the others drop to 0 and 1 and this
        /// one becomes 3.
        /// </summary>
        public void BringToFront()
        {
            if (ParentElement == null) return;
            // Example: this panel at 2 and siblings at 5 and 7, three children in all. The
            // siblings become 4 and 6, the maximum is 6, and this panel gets max(3, 7) = 7. The
            // loop also visits this panel, but its index is not above oldOrder, so it is left
            // alone.
            int oldOrder = Canvas.GetZIndex(this);
            int maxZIndex = 0;
            int n = VisualTreeHelper.GetChildrenCount(ParentElement);
            for (int i = 0; i < n; i++)
            {
                UIElement child = (UIElement)VisualTreeHelper.GetChild(ParentElement, i);
                int zIndex = Canvas.GetZIndex(child);
                if (zIndex > oldOrder)
                {
                    Canvas.SetZIndex(child, --zIndex);
                }
                maxZIndex = Math.Max(maxZIndex, zIndex);
            }
            Canvas.SetZIndex(this, Math.Max(n, maxZIndex + 1));
        }

        void OnRootElementPointerPressed(object sender, Windows.UI.Xaml.Input.PointerRoutedEventArgs e)
        {
            BringToFront();
        }
        void OnDragManipulationStarting(object sender, ManipulationStartingRoutedEventArgs e)
        {
            // Marking the start handled stops it routing to ancestors, so the drag moves this
            // panel only.
            e.Handled = true;
        }
        void OnDragMnipulationDelta(object sender, ManipulationDeltaRoutedEventArgs e)
        {
            // Delta.Translation is the movement since the previous delta, so adding it to the
            // stored position gives the new one.
            double x = e.Delta.Translation.X + Left;
            double y = e.Delta.Translation.Y + Top;
            if (e.IsInertial)
            {
                // During inertia, a position past any edge of the parent ends the manipulation;
                // the right and bottom limits are the parent's size minus the panel's.
                if (x < 0 || x > (ParentElement.ActualWidth - this.ActualWidth) || y < 0 || y > (ParentElement.ActualHeight - this.ActualHeight))
                {
                    e.Complete();
                }
            }
            // Only the left and top edges are clamped: Left 10 with a delta of -25 gives -15,
            // stored as 0.
            if (x < 0)
            {
                x = 0;
            }
            if (y < 0)
            {
                y = 0;
            }
            Left = x;
            Top = y;
            e.Handled = true;
        }
    }
}
