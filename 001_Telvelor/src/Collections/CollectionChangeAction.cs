/*
 * Kinds of collection change: item inserted, removed, changed, or reset.
 */
namespace Telvelor.Collections
{
    public enum CollectionChangeAction
    {
        ItemInserted,
        ItemRemoved,
        ItemChanged,
        Reset
    }
}
