/*
 * Control showing one variable of a frame as a Label and a string Value, both bindable dependency
 * properties with a null default, drawn by the default style keyed on StackFrameItem.
 */
using Windows.Foundation;
using Windows.Foundation.Collections;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Controls.Primitives;
using Windows.UI.Xaml.Data;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Navigation;

namespace PyTutor.UI.Controls
{
    public sealed class StackFrameItem : Control
    {
        public static readonly DependencyProperty LabelProperty =
          DependencyProperty.Register("Label", typeof(string), typeof(StackFrameItem), new PropertyMetadata(null));

        /// <summary>
        /// Typed string here, whereas HeapItem's Value is typed object.
        /// </summary>
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register("Value", typeof(string), typeof(StackFrameItem), new PropertyMetadata(null));
        public StackFrameItem()
        {
            this.DefaultStyleKey = typeof(StackFrameItem);
        }
        
        public string Label
        {
            // Reads back through ToString on the stored value rather than a cast.
            get { return GetValue(LabelProperty).ToString(); }
            set { SetValue(LabelProperty, value); }
        }

        public string Value
        {
            get { return GetValue(ValueProperty).ToString(); }
            set { SetValue(ValueProperty, value); }
        }
    }
}
