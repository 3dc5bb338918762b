using System;
using Windows.UI.Core;
using Windows.UI.Xaml.Controls;

namespace PyTutor.UI.Controls
{
    /// <summary>
    /// The stack frames, one StackFrame per item. Like HeapItemsPresenter it reports, once layout
    /// is idle, that items given to it have been laid out, so ObjectGraph can draw its arrows.
    /// </summary>
    public class StackPresenter : ItemsControl
    {
        bool itemChanged = false;

        public StackPresenter()
        {
            this.DefaultStyleKey = typeof(StackPresenter);
            this.LayoutUpdated += OnLayoutUpdated;
        }

        internal void InformItemsChanged()
        {
            itemChanged = true;
        }

        public event EventHandler ItemsUpdated;

        private void OnLayoutUpdated(object sender, object e)
        {
            if (itemChanged)
                Dispatcher.RunIdleAsync(FireItemsUpdated);
        }

        private void FireItemsUpdated(IdleDispatchedHandlerArgs e)
        {
            if (ItemsUpdated != null)
                ItemsUpdated(this, EventArgs.Empty);
            itemChanged = false;
        }
    }
}
