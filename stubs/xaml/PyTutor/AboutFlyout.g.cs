// Stands in for the code the UWP XAML compiler generates for
// 002_PyTutor/src/Flyouts/AboutFlyout.xaml (the compiler is absent off Windows).
using System;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;

namespace PyTutor.Flyouts
{
    partial class AboutFlyout
    {
        private AboutFlyout root;
        private Button FeedbackButton;

        private bool _contentLoaded;

        public void InitializeComponent()
        {
            if (_contentLoaded)
                return;
            _contentLoaded = true;

            Application.LoadComponent(this, new Uri("ms-appx:///Flyouts/AboutFlyout.xaml"));

            root = (AboutFlyout)FindName("root");
            FeedbackButton = (Button)FindName("FeedbackButton");

            FeedbackButton.Click += HandleFeedbackClick;
        }
    }
}
