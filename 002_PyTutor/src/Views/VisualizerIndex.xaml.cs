/*
 * Lists the examples in a semantic zoom. Picking a group in the zoomed-out view switches to the
 * detailed grid at that group, and picking an example opens it in VisualizerView. Navigation
 * events go to the view model, and the main scroll viewer's horizontal offset is saved to and
 * restored from page state under one key.
 */
using Windows.ApplicationModel.Background;
using Windows.Foundation;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Controls.Primitives;
using Windows.UI.Xaml.Data;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Navigation;
using PyTutor.Models;

namespace PyTutor.Views
{
    public sealed partial class VisualizerIndexView : Page
    {
        public VisualizerIndexView()
        {
            ViewModel = new IndexViewModel(this);
            this.InitializeComponent();
        }

        public IndexViewModel ViewModel { get; private set; }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            ViewModel.OnNavigatedTo(e);
        }

        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            ViewModel.OnNavigatedFrom(e);
        }

        void HandleExampleItemClick(object sender, ItemClickEventArgs e)
        {
            Frame.Navigate(typeof(VisualizerView), e.ClickedItem);
        }

        private void OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Horizontal scrolling is allowed only on narrow layouts: a width of 599 gives Auto,
            // while a width of 600 or more disables it.
            if (e.NewSize.Width < 600)
            {
                ScrollViewer.SetHorizontalScrollBarVisibility(MainScrollViewer, Windows.UI.Xaml.Controls.ScrollBarVisibility.Auto);
            }
            else
            {
                ScrollViewer.SetHorizontalScrollBarVisibility(MainScrollViewer, Windows.UI.Xaml.Controls.ScrollBarVisibility.Disabled);
            }
        }

        private void HandleExampleGroupItemClick(object sender, ItemClickEventArgs e)
        {
            // The zoomed-in view is activated before scrolling, so the grid that receives
            // ScrollIntoView is the visible one. Leading puts the clicked group's item at the
            // start of the view.
            this.SemanticZoom.IsZoomedInViewActive = true;
            this.ExamplesGridView.ScrollIntoView(e.ClickedItem, Windows.UI.Xaml.Controls.ScrollIntoViewAlignment.Leading);
        }


        #region Page state

        internal void OnSaveState(Telvelor.ApplicationModel.Navigation.PageState pageState)
        {
            // This key must match the one read in OnLoadState.
            pageState.Add("MainScrollViewer_HOffset", MainScrollViewer.HorizontalOffset);
        }

        internal void OnLoadState(Telvelor.ApplicationModel.Navigation.PageState pageState)
        {
            // Passing null for the vertical offset and the zoom factor leaves them unchanged, so
            // only the horizontal position is restored.
            this.MainScrollViewer.ChangeView(pageState.Get<double>("MainScrollViewer_HOffset"), null, null);
        }

        #endregion

    }
}
