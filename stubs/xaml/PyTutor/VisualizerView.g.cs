// Stands in for the code the UWP XAML compiler generates for
// 002_PyTutor/src/Views/Visualizer.xaml (the compiler is absent off Windows).
using System;
using Windows.UI.Xaml;
using PyTutor.UI.Controls;

namespace PyTutor.Views
{
    partial class VisualizerView
    {
        private VisualizerView pageRoot;
        internal TracesPresenter TracesPresenter;

        private bool _contentLoaded;

        public void InitializeComponent()
        {
            if (_contentLoaded)
                return;
            _contentLoaded = true;

            Application.LoadComponent(this, new Uri("ms-appx:///Views/Visualizer.xaml"));

            pageRoot = (VisualizerView)FindName("pageRoot");
            TracesPresenter = (TracesPresenter)FindName("TracesPresenter");

            TracesPresenter.InputFeeded += OnInputFeeded;
        }
    }
}
