using System;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Data;

namespace Telvelor.UI.Xaml
{
    /// <summary>
    /// Raises ValueChanged when a dependency property of a source object changes, by binding its
    /// own Value to that property. It is kept in a collection attached to the source, so it lives
    /// as long as the object it watches without anyone holding it.
    /// </summary>
    public class PropertyChangeEventSource<T> : DependencyObject
    {
        public PropertyChangeEventSource(DependencyObject source, string propertyName)
            : this(source, propertyName, BindingMode.OneWay)
        {
        }

        public PropertyChangeEventSource(DependencyObject source, string propertyName, BindingMode bindingMode)
        {
            var eventSources = (DependencyObjectCollection)source.GetValue(EventSourcesProperty);
            if (eventSources == null)
            {
                eventSources = new DependencyObjectCollection();
                source.SetValue(EventSourcesProperty, eventSources);
            }
            eventSources.Add(this);

            BindingOperations.SetBinding(this, ValueProperty, new Binding
            {
                Source = source,
                Path = new PropertyPath(propertyName),
                Mode = bindingMode
            });
        }

        private static readonly DependencyProperty EventSourcesProperty =
            DependencyProperty.RegisterAttached("EventSources", typeof(DependencyObjectCollection), typeof(PropertyChangeEventSource<T>), new PropertyMetadata(null));

        public event EventHandler<PropertyChangedEventArgs<T>> ValueChanged;

        #region Value (T)

        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register("Value", typeof(T), typeof(PropertyChangeEventSource<T>), new PropertyMetadata(default(T), OnValuePropertyChanged));

        public T Value
        {
            get { return (T)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        private static void OnValuePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var eventSource = (PropertyChangeEventSource<T>)d;
            if (eventSource.ValueChanged != null)
            {
                eventSource.ValueChanged(eventSource, new PropertyChangedEventArgs<T>((T)e.OldValue, (T)e.NewValue));
            }
        }

        #endregion
    }
}
