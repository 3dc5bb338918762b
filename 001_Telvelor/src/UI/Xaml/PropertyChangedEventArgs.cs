/*
 * Carries a changed value's old and new T, which PropertyChangeEventSource passes to ValueChanged
 * handlers.
 */
using System;

namespace Telvelor.UI.Xaml
{
    public class PropertyChangedEventArgs<T> : EventArgs
    {
        public PropertyChangedEventArgs(T oldValue, T newValue)
        {
            OldValue = oldValue;
            NewValue = newValue;
        }

        /// <summary>
        /// The setters are private, so only the constructor sets the two values.
        /// </summary>
        public T OldValue { get; private set; }
        public T NewValue { get; private set; }
    }
}
