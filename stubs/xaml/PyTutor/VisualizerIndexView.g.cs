// Stands in for the code the UWP XAML compiler generates for
// 002_PyTutor/src/Views/VisualizerIndex.xaml (the compiler is absent off Windows).
using System;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;

namespace PyTutor.Views
{
    partial class VisualizerIndexView
    {
        private ScrollViewer MainScrollViewer;
        private Button NewScriptButton;
        private Button OpenScriptButton;
        private Button OpenSessionButton;
        private SemanticZoom SemanticZoom;
        private GridView ExamplesGridView;
        private GridView ExampleGroupsGridView;

        private bool _contentLoaded;

        public void InitializeComponent()
        {
            if (_contentLoaded)
                return;
            _contentLoaded = true;

            Application.LoadComponent(this, new Uri("ms-appx:///Views/VisualizerIndex.xaml"));

            MainScrollViewer = (ScrollViewer)FindName("MainScrollViewer");
            NewScriptButton = (Button)FindName("NewScriptButton");
            OpenScriptButton = (Button)FindName("OpenScriptButton");
            OpenSessionButton = (Button)FindName("OpenSessionButton");
            SemanticZoom = (SemanticZoom)FindName("SemanticZoom");
            ExamplesGridView = (GridView)FindName("ExamplesGridView");
            ExampleGroupsGridView = (GridView)FindName("ExampleGroupsGridView");

            SizeChanged += OnSizeChanged;
            ExamplesGridView.ItemClick += HandleExampleItemClick;
            ExampleGroupsGridView.ItemClick += HandleExampleGroupItemClick;
        }
    }
}
