/*
 * Handler signature for change events whose sender is a CollectionVector.
 */
namespace Telvelor.Collections
{
    public delegate void CollectionChangedEventHandler<T>(CollectionVector<T> sender, CollectionChangedEventArgs e);
}
