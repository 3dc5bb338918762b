/*
 * Shows the app's package version and a server version in a settings flyout, with XAML bindings
 * reading this instance's own properties. The server version is fetched on a background task once
 * the flyout loads. Each text change is pushed back onto the UI thread, so PropertyChanged reaches
 * the bindings there.
 */
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using Windows.ApplicationModel;
using Windows.UI.Core;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Telvelor.UI.Xaml.Flyouts;

namespace PyTutor.Flyouts
{
    public sealed partial class AboutFlyout : SettingsFlyout, INotifyPropertyChanged
    {
        public AboutFlyout()
        {
            this.InitializeComponent();
            // Bindings in the XAML resolve against this instance, so ClientVersion and
            // ServerVersion are read from here.
            this.DataContext = this;
            this.Loaded += OnLoaded;
        }

        public event PropertyChangedEventHandler PropertyChanged; 
        private void OnPropertyChanged(string property)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(property));
            }
        }

        public string ClientVersion
        {
            get 
            {
                var version = Package.Current.Id.Version;
                return $"  {version.Major}.{version.Minor}.{version.Revision} Build {version.Build}";
            }
        }

        private string _ServerVersion;

        public string ServerVersion
        {
            get { return _ServerVersion; }
            set 
            {
                // Skipping equal values means repeated assignments raise no change notification.
                if (_ServerVersion != value)
                {
                    _ServerVersion = value;
                    OnPropertyChanged("ServerVersion");
                }
            }
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // The task runs off the UI thread, so every ServerVersion assignment goes through
            // Dispatcher, and the placeholder text is set before the fetch starts.
            new Task(async () =>
            {
                await Dispatcher.RunAsync(CoreDispatcherPriority.Normal, () => ServerVersion = "  Getting Version...");
                try
                {
                    var version = await Server.GetServerVersionAsync();
                    await Dispatcher.RunAsync(CoreDispatcherPriority.Normal, () => ServerVersion = $"  {version.Major}.{version.Minor}.{version.Revision} Build {version.Build}");
                }
                catch (Exception)
                {
                    // Any failure in the fetch replaces the placeholder with error text, so the
                    // label does not stay on "Getting Version...".
                    await Dispatcher.RunAsync(CoreDispatcherPriority.Normal, () => ServerVersion = "  Error Getting Version");
                }
            }).Start();
        }

        private void HandleFeedbackClick(object sender, RoutedEventArgs e)
        {
            // Opened the same way as the settings pane's Feedback command.
            new FeedbackFlyout(true).Show();
        }
    }
}
