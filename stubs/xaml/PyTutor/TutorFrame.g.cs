// Stands in for the code the UWP XAML compiler generates for
// 002_PyTutor/src/TutorFrame.xaml (the compiler is absent off Windows).
using System;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;

namespace PyTutor
{
    partial class TutorFrame
    {
        private TutorFrame Root;
        private MenuFlyoutItem OptionsItem;
        private MenuFlyoutItem PrivacyPolicyItem;
        private MenuFlyoutItem AboutItem;
        private AppBarButton VisualizerButton;
        private AppBarButton HistoryButton;
        private AppBarButton InterpreterButton;

        private bool _contentLoaded;

        public void InitializeComponent()
        {
            if (_contentLoaded)
                return;
            _contentLoaded = true;

            Application.LoadComponent(this, new Uri("ms-appx:///TutorFrame.xaml"));

            Root = (TutorFrame)FindName("Root");
            OptionsItem = (MenuFlyoutItem)FindName("OptionsItem");
            PrivacyPolicyItem = (MenuFlyoutItem)FindName("PrivacyPolicyItem");
            AboutItem = (MenuFlyoutItem)FindName("AboutItem");
            VisualizerButton = (AppBarButton)FindName("VisualizerButton");
            HistoryButton = (AppBarButton)FindName("HistoryButton");
            InterpreterButton = (AppBarButton)FindName("InterpreterButton");

            OptionsItem.Click += OnOptionsClick;
            PrivacyPolicyItem.Click += OnPrivacyPolicyClick;
            AboutItem.Click += OnAboutClick;
            VisualizerButton.Click += OnVisualizerClick;
            HistoryButton.Click += OnHistoryClick;
            InterpreterButton.Click += OnInterpretorClick;
        }
    }
}
