/*
 * Raises ItemsUpdated once layout has settled after a reported change. InformItemsChanged sets a
 * flag, the next LayoutUpdated pass queues a callback at dispatcher idle priority, and that
 * callback fires the event and then clears the flag.
 */
using System;
using Windows.Foundation;
using Windows.Foundation.Collections;
using Windows.UI.Core;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Automation.Peers;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Controls.Primitives;
using Windows.UI.Xaml.Data;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Navigation;

namespace PyTutor.UI.Controls
{
    public class HeapItemsPresenter : ItemsControl
    {
        /// <summary>
        /// Set by InformItemsChanged and cleared only after ItemsUpdated has been raised.
        /// </summary>
        bool itemChanged = false;

        public HeapItemsPresenter()
        {
            this.DefaultStyleKey = typeof(HeapItemsPresenter);
            this.LayoutUpdated += OnLayoutUpdated;
        }

        internal void InformItemsChanged()
        {
            itemChanged = true;
        }

        event EventHandler itemsUpdated;
        public event EventHandler ItemsUpdated
        {
            add { itemsUpdated += (EventHandler)value; }
            remove { itemsUpdated -= (EventHandler)value; }
        }

        private void OnItemsUpdated()
        {
            if (itemsUpdated != null)
                itemsUpdated(this, EventArgs.Empty);
        }

        private void OnLayoutUpdated(object sender, object e)
        {
            // Layout passes with no pending change do nothing; while the flag is set, each pass
            // queues an idle callback.
            if (itemChanged)
                Dispatcher.RunIdleAsync(FireItemsUpdated);
        }

        private void FireItemsUpdated(IdleDispatchedHandlerArgs e)
        {
            OnItemsUpdated();
            itemChanged = false;
        }
    }
}
