using Windows.UI.Xaml.Controls;

namespace PyTutor.UI.Controls
{
    /// <summary>
    /// The items of a list, tuple or set (IPythonObject each). HeapPresenter finds each item's
    /// container to start the arrows of references.
    /// </summary>
    public sealed class CollectionPresenter : ItemsControl
    {
        public CollectionPresenter()
        {
            this.DefaultStyleKey = typeof(CollectionPresenter);
        }
    }
}
