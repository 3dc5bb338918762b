/*
 * An ObservableCollection<T> with a bindable HasItems flag, which is set at construction from the
 * initial sequence and recomputed after each insert, remove and clear. The setter raises
 * PropertyChanged only when the flag flips, so adding a second item raises nothing for HasItems.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace Telvelor.Collections
{
    public class ObservableCollectionEx<T> : ObservableCollection<T>
    {
        bool _HasItems;

        public ObservableCollectionEx(IEnumerable<T> coll) : base(coll)
        {
            HasItems = base.Count > 0;
        }

        protected override void ClearItems()
        {
            base.ClearItems();
            HasItems = base.Count > 0;
        }

        protected override void InsertItem(int index, T item)
        {
            base.InsertItem(index, item);
            HasItems = base.Count > 0;
        }

        protected override void RemoveItem(int index)
        {
            base.RemoveItem(index);
            HasItems = base.Count > 0;
        }

        /// <summary>
        /// SetItem is not overridden, because replacing an item leaves Count unchanged.
        /// </summary>
        public bool HasItems { get { return _HasItems; } private set { if (_HasItems != value) { _HasItems = value; OnPropertyChanged(new PropertyChangedEventArgs("HasItems")); } } }
    }
}
