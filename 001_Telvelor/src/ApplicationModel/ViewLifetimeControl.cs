using System;
using System.Threading.Tasks;
using Windows.ApplicationModel.Core;
using Windows.UI.Core;
using Windows.UI.ViewManagement;
using Windows.UI.Xaml;

namespace Telvelor.ApplicationModel
{
    /// <summary>
    /// Handle on one application view (window) that other views can use: it shows or switches to
    /// the view, and raises Released when the user closes it.
    /// </summary>
    public sealed class ViewLifetimeControl
    {
        private ApplicationView _View;
        private int _Id;
        private bool _IsShown;

        private ViewLifetimeControl()
        {
        }

        /// <summary>
        /// Call on the view's own thread once its window has content. The window is activated here,
        /// as a new view's window must be before it can be shown; the main view counts as shown.
        /// </summary>
        public static ViewLifetimeControl CreateForCurrentView()
        {
            var control = new ViewLifetimeControl();
            control._View = ApplicationView.GetForCurrentView();
            control._Id = control._View.Id;
            control._IsShown = CoreApplication.GetCurrentView().IsMain;
            control.Dispatcher = CoreWindow.GetForCurrentThread().Dispatcher;
            control._View.Consolidated += control.OnConsolidated;
            Window.Current.Activate();
            return control;
        }

        /// <summary>
        /// Dispatcher of the view's thread, for work that must run in that view.
        /// </summary>
        public CoreDispatcher Dispatcher { get; private set; }

        /// <summary>
        /// Set on the view's own thread.
        /// </summary>
        public string Title
        {
            set { _View.Title = value; }
        }

        public event EventHandler Released;

        /// <summary>
        /// Shows the view beside the calling one the first time, and switches to it afterwards.
        /// </summary>
        public async Task Switch(ViewSizePreference sizePreference)
        {
            if (_IsShown)
            {
                await ApplicationViewSwitcher.SwitchAsync(_Id);
            }
            else
            {
                _IsShown = await ApplicationViewSwitcher.TryShowAsStandaloneAsync(_Id, sizePreference);
            }
        }

        private void OnConsolidated(ApplicationView sender, ApplicationViewConsolidatedEventArgs e)
        {
            _View.Consolidated -= OnConsolidated;
            if (Released != null)
            {
                Released(this, EventArgs.Empty);
            }
            // A closed secondary view keeps its thread until its window is closed.
            if (!CoreApplication.GetCurrentView().IsMain)
            {
                Window.Current.Close();
            }
        }
    }
}
