/*
 * Shows a dashboard of recent sessions, examples and scripts. Navigation events go to the view
 * model first. While the page is shown, its three sections take their bound data from the shared
 * History collections, and leaving the page clears them again. Clicking an item opens it by
 * passing the clicked item as the navigation parameter: examples and sessions go to
 * VisualizerView, and scripts go to EditorView.
 */
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Controls.Primitives;
using Windows.UI.Xaml.Data;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Navigation;
using PyTutor.Data;
using PyTutor.Views;
using PyTutor.Models;

namespace PyTutor.Views
{
    public sealed partial class Dashboard : Page
    {
        public DashboardViewModel ViewModel { get; private set; }
        public Dashboard()
        {
            ViewModel = new DashboardViewModel(this);
            this.InitializeComponent();
        }


        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            ViewModel.OnNavigatedTo(e);
            this.SessionSection.DataContext = History.Session;
            this.ExampleSection.DataContext = History.Examples;
            this.ScriptsSection.DataContext = History.Scripts;
        }

        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            ViewModel.OnNavigatedFrom(e);
            // Clearing the contexts detaches the sections from the shared History data until the
            // next visit sets them again.
            this.SessionSection.DataContext = null;
            this.ExampleSection.DataContext = null;
            this.ScriptsSection.DataContext = null;
        }

        private void HandleRecentExampleClick(object sender, ItemClickEventArgs e)
        {
            Frame.Navigate(typeof(VisualizerView), e.ClickedItem);
        }

        private void HandleRecentScriptClick(object sender, ItemClickEventArgs e)
        {
            Frame.Navigate(typeof(EditorView), e.ClickedItem);
        }

        private void HandleRecentSessionClick(object sender, ItemClickEventArgs e)
        {
            Frame.Navigate(typeof(VisualizerView), e.ClickedItem);
        }
    }
}
