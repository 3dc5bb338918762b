using System.Collections.Generic;
using PyTutor.UI.Converter;
using PyTutor.Visualizer.PyObject;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Media;

namespace PyTutor.UI.Controls
{
    /// <summary>
    /// Shows one Python object, Value. Its first visual child is what HeapPresenter walks for
    /// arrows: a CollectionPresenter for lists, tuples and sets, a DictionaryPresenter for
    /// dictionaries, and for classes and instances a panel of the header then the attributes'
    /// DictionaryPresenter. Other values, and values that are not Python objects such as
    /// attribute names, show as text. A reference shows as text, or while nested objects are
    /// inlined, as the referenced object taken from the heap of the ObjectGraph it sits in.
    /// </summary>
    public sealed class ObjectPresenter : ContentPresenter
    {
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register("Value", typeof(object), typeof(ObjectPresenter), new PropertyMetadata(null, OnValuePropertyChanged));

        static readonly ReferaneToStringConverter ReferenceConverter = new ReferaneToStringConverter();

        /// <summary>
        /// The object drawn: Value, or the object a reference resolved to.
        /// </summary>
        object shown;

        public ObjectPresenter()
        {
            // The heap is reachable only through the visual tree, so a reference given before
            // the presenter was in the tree is resolved again once it is.
            this.Loaded += OnLoaded;
        }

        public object Value
        {
            get { return GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        static void OnValuePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var presenter = (ObjectPresenter)d;
            presenter.Content = presenter.CreateView(e.NewValue);
        }

        void OnLoaded(object sender, RoutedEventArgs e)
        {
            if (Settings.InlineNestedObjects && Value is PyReference)
                Content = CreateView(Value);
        }

        FrameworkElement CreateView(object value)
        {
            shown = value;
            var pyObj = value as IPythonObject;
            if (pyObj == null)
                return new TextBlock { Text = value == null ? string.Empty : value.ToString() };

            switch (pyObj.ObjectType)
            {
                case PythonObjectType.List:
                case PythonObjectType.Tuple:
                case PythonObjectType.Set:
                    return new CollectionPresenter { ItemsSource = ((PyCollection)pyObj).Items };

                case PythonObjectType.Dictionary:
                    return new DictionaryPresenter { ItemsSource = ((PyDictionary)pyObj).Items };

                case PythonObjectType.Class:
                    var cls = (PyClass)pyObj;
                    return CreateHeaderedView(cls.Header, cls.Attributes);

                case PythonObjectType.ClassInstance:
                    var instance = (PyInstance)pyObj;
                    return CreateHeaderedView(instance.Header, instance.Attributes);

                case PythonObjectType.None:
                    return new TextBlock { Text = "None" };

                case PythonObjectType.HeapReferance:
                    var id = ((PyReference)pyObj).Reference;
                    var referenced = Settings.InlineNestedObjects ? FindHeapObject(id) : null;
                    if (referenced != null)
                        return CreateView(referenced);
                    return new TextBlock { Text = (string)ReferenceConverter.Convert(id, typeof(string), null, null) };

                default:
                    // Every other model exposes its display text as a string Value.
                    return new TextBlock { Text = ((dynamic)pyObj).Value };
            }
        }

        /// <summary>
        /// The object with the given id in the heap of the ObjectGraph above; null outside one, or
        /// when an enclosing presenter already shows it, since a cycle would nest without end.
        /// </summary>
        IPythonObject FindHeapObject(uint id)
        {
            var shownAbove = new List<object>();
            for (var parent = VisualTreeHelper.GetParent(this); parent != null; parent = VisualTreeHelper.GetParent(parent))
            {
                var presenter = parent as ObjectPresenter;
                if (presenter != null)
                    shownAbove.Add(presenter.shown);

                var graph = parent as ObjectGraph;
                if (graph != null)
                {
                    var obj = graph.Trace == null ? null : graph.Trace.Heap.GetHeapObject(id);
                    return shownAbove.Contains(obj) ? null : obj;
                }
            }
            return null;
        }

        static FrameworkElement CreateHeaderedView(string header, object attributes)
        {
            var panel = new StackPanel();
            panel.Children.Add(new TextBlock { Text = header });
            panel.Children.Add(new DictionaryPresenter { ItemsSource = attributes });
            return panel;
        }
    }
}
