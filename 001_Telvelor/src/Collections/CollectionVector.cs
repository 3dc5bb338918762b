/*
 * A Collection<T> whose insert, remove, replace and clear overrides raise CollectionChanged after
 * the base change with the action and the affected index, so listeners see the collection already
 * updated. Handlers run synchronously inside the mutating call.
 */
namespace Telvelor.Collections
{
    public class CollectionVector<T> : System.Collections.ObjectModel.Collection<T>
    {
        #region CollectionChanged
        public event CollectionChangedEventHandler<T> CollectionChanged;

        void RaiseCollectionChanged(CollectionChangeAction action, int index)
        {
            if (CollectionChanged != null)
                CollectionChanged(this, new CollectionChangedEventArgs(action, index));
        }
        #endregion

        #region Collection<T>
        protected override void InsertItem(int index, T item)
        {
            base.InsertItem(index, item);
            RaiseCollectionChanged(CollectionChangeAction.ItemInserted, index);
        }

        protected override void ClearItems()
        {
            base.ClearItems();
            // A clear affects no single position, so Reset carries index -1. Handlers should not
            // use the index for this action.
            RaiseCollectionChanged(CollectionChangeAction.Reset, -1);
        }

        protected override void RemoveItem(int index)
        {
            base.RemoveItem(index);
            RaiseCollectionChanged(CollectionChangeAction.ItemRemoved, index);
        }

        protected override void SetItem(int index, T item)
        {
            base.SetItem(index, item);
            RaiseCollectionChanged(CollectionChangeAction.ItemChanged, index);
        }
        #endregion
    }
}
