/*
 * Typed view model tied to a FrameworkElement's lifetime, using weak Loaded and Unloaded
 * subscriptions. On Loaded it becomes the view's DataContext, subscribes to SizeChanged, reports
 * the current size and calls OnViewLoaded. Unloaded reverses the subscription and the DataContext,
 * and the finalizer removes the weak handlers.
 */
using System;
using Telvelor.Utils;
using Windows.UI.Xaml;

namespace Telvelor.ApplicationModel
{
    public class ViewModel<T> : ViewModel where T : FrameworkElement
    {
        public T View { get; private set; }
        public ViewModel(T view)
            : base(view)
        {
            if (view == null)
            {
                throw new ArgumentNullException("view");
            }
            View = view;
            WeakEventManager.AddHandler<T, RoutedEventArgs>(View, "Loaded", new EventHandler<RoutedEventArgs>(ViewLoaded));
            WeakEventManager.AddHandler<T, RoutedEventArgs>(View, "Unloaded", new EventHandler<RoutedEventArgs>(ViewUnloaded));
        }
        private bool _CompactAppbar;
        public bool CompactAppbar
        {
            get
            {
                return _CompactAppbar;
            }
            private set
            {
                _CompactAppbar = value;
                RaisePropertyChanged("CompactAppbar");
            }
        }
        private void ViewSizeChanged(object sender, SizeChangedEventArgs e)
        {
            var size = e.NewSize;
            // CompactAppbar is true below 800 pixels of width, so 640 gives true and 1024 gives
            // false; it updates only on SizeChanged.
            CompactAppbar = size.Width < 800;
            OnViewSizeChanged(e.NewSize);
        }
        protected virtual void OnViewSizeChanged(Windows.Foundation.Size newSize)
        {
        }
        private void ViewLoaded(object sender, RoutedEventArgs e)
        {
            // Subscribing here and unsubscribing in ViewUnloaded keeps one SizeChanged handler per
            // load cycle, even when the view is loaded repeatedly.
            View.SizeChanged += ViewSizeChanged;
            View.DataContext = this;
            // Reports the initial size to subclasses, but CompactAppbar is not set here, so it
            // stays false until the first SizeChanged.
            OnViewSizeChanged(new Windows.Foundation.Size(View.ActualWidth, View.ActualHeight));
            OnViewLoaded();
        }
        protected virtual void OnViewLoaded()
        {
            IsWorking = false;
        }
        private void ViewUnloaded(object sender, RoutedEventArgs e)
        {
            View.SizeChanged -= ViewSizeChanged;
            View.DataContext = null;
            OnViewUnloaded();
        }
        protected virtual void OnViewUnloaded()
        {
        }
        ~ViewModel()
        {
            WeakEventManager.RemoveHandler<T, RoutedEventArgs>(View, "Loaded", new EventHandler<RoutedEventArgs>(ViewLoaded));
            WeakEventManager.RemoveHandler<T, RoutedEventArgs>(View, "Unloaded", new EventHandler<RoutedEventArgs>(ViewUnloaded));
        }
    }
}
