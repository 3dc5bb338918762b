/*
 * A draggable window built on DragPanel that adds a templated header and flags for minimize,
 * maximize and close. Dragging is moved from the content to the template's title part by
 * overriding FindDragSource, which the base OnApplyTemplate calls. A close button in the template
 * toggles the window's Visibility.
 */
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml;
namespace Telvelor.UI.Xaml.Controls
{
    public class LayoutWindow:DragPanel
    {
        public LayoutWindow()
        {
            // Runs after the DragPanel constructor and replaces its style key, so the LayoutWindow
            // default style applies.
            this.DefaultStyleKey = typeof(LayoutWindow);
        }
        public static readonly DependencyProperty HeaderProperty =
            DependencyProperty.Register("Header", typeof(object), typeof(DragPanel), new PropertyMetadata(null));

        public static readonly DependencyProperty HeaderTemplateProperty =
            DependencyProperty.Register("HeaderTemplate", typeof(DataTemplate), typeof(DragPanel), new PropertyMetadata(null));

        /// <summary>
        /// The class's code reads none of these three flags; the close button handler toggles
        /// visibility whatever CanClose holds.
        /// </summary>
        public static readonly DependencyProperty CanMinimizeProperty =
            DependencyProperty.Register("CanMinimize", typeof(bool), typeof(DragPanel), new PropertyMetadata(true));

        public static readonly DependencyProperty CanMaximizeProperty =
            DependencyProperty.Register("CanMaximize", typeof(bool), typeof(DragPanel), new PropertyMetadata(true));

        public static readonly DependencyProperty CanCloseProperty =
            DependencyProperty.Register("CanClose", typeof(bool), typeof(DragPanel), new PropertyMetadata(true));
        


        public object Header
        {
            get { return (object)GetValue(HeaderProperty); }
            set { SetValue(HeaderProperty, value); }
        }
        public DataTemplate HeaderTemplate
        {
            get { return (DataTemplate)GetValue(HeaderTemplateProperty); }
            set { SetValue(HeaderTemplateProperty, value); }
        }

        public bool CanMinimize
        {
            get { return (bool)GetValue(CanMinimizeProperty); }
            set { SetValue(CanMinimizeProperty, value); }
        }

        public bool CanMaximize
        {
            get { return (bool)GetValue(CanMaximizeProperty); }
            set { SetValue(CanMaximizeProperty, value); }
        }

        public bool CanClose
        {
            get { return (bool)GetValue(CanCloseProperty); }
            set { SetValue(CanCloseProperty, value); }
        }
        
        protected override void OnApplyTemplate()
        {
            // Calling the base first wires the root border and the resize border, and hooks the
            // title as drag source through the overridden FindDragSource.
            base.OnApplyTemplate();
            var obj = GetTemplateChild("CloseButton") as Windows.UI.Xaml.Controls.Button;
            if (obj != null)
            {
                obj.Click += OnCloseButtonClicked;
            }
        }

        void OnCloseButtonClicked(object sender, RoutedEventArgs e)
        {
            // Toggles between Visible and Collapsed. Each change also sets off DragPanel's
            // Visibility handler, which runs BringToFront.
            if (this.Visibility == Visibility.Visible)
            {
                this.Visibility = Visibility.Collapsed;
            }
            else
            {
                this.Visibility = Visibility.Visible;
            }
        }

        protected override FrameworkElement FindDragSource()
        {
            return GetTemplateChild("PART_Title") as FrameworkElement;
        }
    }
}
