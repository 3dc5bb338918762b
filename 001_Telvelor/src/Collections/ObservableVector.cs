/*
 * A Collection<T> that implements IObservableVector<T>. Each insert, remove, replace and clear
 * override applies the base change first and then raises VectorChanged with the matching
 * CollectionChange and index. Items passed to the source constructor raise no events.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Windows.Foundation.Collections;

namespace Telvelor.Collections
{
    public class ObservableVector<T> : Collection<T>, IObservableVector<T>
    {
        public ObservableVector() { }
        public ObservableVector(IList<T> source) : base(source) { }

        public event VectorChangedEventHandler<T> VectorChanged;

        void RaiseVectorChanged(CollectionChange collectionChange, int index)
        {
            if (VectorChanged != null)
                VectorChanged(this, new ObservableVectorChangedEventArgs { CollectionChange = collectionChange, Index = (uint)index });
        }

        protected override void SetItem(int index, T item)
        {
            base.SetItem(index, item);
            RaiseVectorChanged(CollectionChange.ItemChanged, index);
        }

        protected override void InsertItem(int index, T item)
        {
            base.InsertItem(index, item);
            RaiseVectorChanged(CollectionChange.ItemInserted, index);
        }

        protected override void RemoveItem(int index)
        {
            base.RemoveItem(index);
            RaiseVectorChanged(CollectionChange.ItemRemoved, index);
        }

        protected override void ClearItems()
        {
            base.ClearItems();
            // Reset reports index 0, because a negative value such as CollectionVector's -1 cannot
            // fit the unsigned index.
            RaiseVectorChanged(CollectionChange.Reset, 0);
        }

        public class ObservableVectorChangedEventArgs : IVectorChangedEventArgs
        {
            public CollectionChange CollectionChange { get; set; }
            public uint Index { get; set; }
        }
    }
}
