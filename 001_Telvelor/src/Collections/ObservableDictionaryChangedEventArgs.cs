/*
 * Implements the Windows IMapChangedEventArgs<string>, pairing a change kind with the affected
 * string key, both set only through the constructor.
 */
using Windows.Foundation.Collections;

namespace Telvelor.Collections
{
    public class ObservableDictionaryChangedEventArgs : IMapChangedEventArgs<string>
    {
        public ObservableDictionaryChangedEventArgs(CollectionChange change, string key)
        {
            CollectionChange = change;
            Key = key;
        }
        public CollectionChange CollectionChange { get; private set; }
        public string Key { get; private set; }
    }
}
