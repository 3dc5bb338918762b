/*
 * Items control for one stack frame. Its items come from the ItemsControl base, it adds a single
 * bindable Label that defaults to null, and its look comes from the default style keyed on
 * StackFrame.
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
    public sealed class StackFrame : ItemsControl
    {
        /// <summary>
        /// Registered on StackFrame, so it is separate from the Label properties of the other
        /// controls.
        /// </summary>
        public static readonly DependencyProperty LabelProperty =
            DependencyProperty.Register("Label", typeof(string), typeof(StackFrame), new PropertyMetadata(null));

        public StackFrame()
        {
            this.DefaultStyleKey = typeof(StackFrame);
        }

        public string Label
        {
            // The cast lets Label read back the registered default, null.
            get { return (string)GetValue(LabelProperty); }
            set { SetValue(LabelProperty, value); }
        }
    }
}
