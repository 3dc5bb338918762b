using Windows.UI.Xaml.Controls;

namespace PyTutor.UI.Controls
{
    /// <summary>
    /// The key/value pairs of a dictionary or of class and instance attributes, in order; each
    /// pair's Value is an IPythonObject. HeapPresenter finds each pair's container to start the
    /// arrows of references.
    /// </summary>
    public sealed class DictionaryPresenter : ItemsControl
    {
        public DictionaryPresenter()
        {
            this.DefaultStyleKey = typeof(DictionaryPresenter);
        }
    }
}
