/*
 * Templated control that carries three bindable values for one heap entry, Label, FrameLabel and
 * Value, all defaulting to null. It also hands out the ObjectPresenter found under the template
 * part PART_Content, so callers can reach the rendered content.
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
    public sealed class HeapItem : Control
    {
        public static readonly DependencyProperty LabelProperty =
         DependencyProperty.Register("Label", typeof(string), typeof(HeapItem), new PropertyMetadata(null));

        public static readonly DependencyProperty FrameLabelProperty =
           DependencyProperty.Register("FrameLabel", typeof(string), typeof(HeapItem), new PropertyMetadata(null));

        /// <summary>
        /// Typed object, so Value can hold any object, not just text.
        /// </summary>
        public static readonly DependencyProperty ValueProperty =
          DependencyProperty.Register("Value", typeof(object), typeof(HeapItem), new PropertyMetadata(null));


        public HeapItem()
        {
            // Selects the default style keyed on this type; that style's template is what supplies
            // PART_Content.
            this.DefaultStyleKey = typeof(HeapItem);

            
        }

        public string Label
        {
            // The cast lets Label read back null, as FrameLabel below does.
            get { return (string)GetValue(LabelProperty); }
            set { SetValue(LabelProperty, value); }
        }

        public string FrameLabel
        {
            get { return (string)GetValue(FrameLabelProperty); }
            set { SetValue(FrameLabelProperty, value); }
        }

        public object Value
        {
            get { return GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        internal ObjectPresenter GetPresenter()
        {
            // Direct cast: returns null before the template is applied or when the part is absent,
            // and throws if the part is not an ObjectPresenter.
            return (ObjectPresenter)GetTemplateChild("PART_Content");
        }
    }
}
