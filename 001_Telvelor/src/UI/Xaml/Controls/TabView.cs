using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;

namespace Telvelor.UI.Xaml.Controls
{
    /// <summary>
    /// One tab of a TabControl: its content comes from XAML; its header shows Header and, while
    /// CanClose is true, a close button; TabControl shows its AppBar while it is selected.
    /// </summary>
    public class TabView : UserControl
    {
        public static readonly DependencyProperty HeaderProperty =
            DependencyProperty.Register("Header", typeof(object), typeof(TabView), new PropertyMetadata(null));

        public object Header
        {
            get { return GetValue(HeaderProperty); }
            set { SetValue(HeaderProperty, value); }
        }

        /// <summary>
        /// Default true, like TabHeaderItem.CanClose.
        /// </summary>
        public static readonly DependencyProperty CanCloseProperty =
            DependencyProperty.Register("CanClose", typeof(bool), typeof(TabView), new PropertyMetadata(true));

        public bool CanClose
        {
            get { return (bool)GetValue(CanCloseProperty); }
            set { SetValue(CanCloseProperty, value); }
        }

        public static readonly DependencyProperty AppBarProperty =
            DependencyProperty.Register("AppBar", typeof(AppBar), typeof(TabView), new PropertyMetadata(null));

        public AppBar AppBar
        {
            get { return (AppBar)GetValue(AppBarProperty); }
            set { SetValue(AppBarProperty, value); }
        }
    }
}
