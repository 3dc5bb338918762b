/*
 * Read-only event data that names the kind of collection change and its index; CollectionVector
 * passes -1 as the index for Reset.
 */
using System;

namespace Telvelor.Collections
{
    public class CollectionChangedEventArgs : EventArgs
    {
        public CollectionChangedEventArgs(CollectionChangeAction action, int index)
        {
            Action = action;
            Index = index;
        }
        public int Index { get; private set; }
        public CollectionChangeAction Action { get; private set; }
    }
}
