/*
 * Base view model that captures the view's dispatcher and exposes IsWorking and LoadingMessage. It
 * raises PropertyChanged by posting to that dispatcher, so handlers run on the view's UI thread
 * whichever thread set the property.
 */
using Windows.UI.Core;
using Windows.UI.Xaml;
using System.ComponentModel;
using Telvelor.Utils;
using System;

namespace Telvelor.ApplicationModel
{
    public class ViewModel : INotifyPropertyChanged
    {
        protected CoreDispatcher Dispatcher { get; private set; }
        public ViewModel(DependencyObject view)
        {
            if (view == null)
            {
                throw new ArgumentNullException("view");
            }
            // Captured once here; every later notification is marshalled through this dispatcher.
            Dispatcher = view.Dispatcher;
        }

        private bool _IsWorking;
        public bool IsWorking
        {
            get
            {
                return _IsWorking;
            }
            set
            {
                // Raises PropertyChanged on every set, even when the value is unchanged.
                _IsWorking = value;
                RaisePropertyChanged("IsWorking");
            }
        }

        private string _LoadingMessage = string.Empty;
        public string LoadingMessage
        {
            get
            {
                return _LoadingMessage;
            }
            set 
            {
                _LoadingMessage = value;
                RaisePropertyChanged("LoadingMessage");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected void RaisePropertyChanged(string property)
        {
            // RunAsync is not awaited, so the notification is queued and handlers run after the
            // setter returns; the subscriber check happens at dispatch time.
            Dispatcher.RunAsync(CoreDispatcherPriority.Normal, () =>
            {
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs(property));
                }
            });
        }
    }
}
