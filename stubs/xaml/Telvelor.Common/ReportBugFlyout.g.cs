// Stands in for the code the UWP XAML compiler generates for
// 001_Telvelor/src/UI/Xaml/Flyouts/ReportBugFlyout.xaml (the compiler is absent off Windows).
using System;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;

namespace Telvelor.UI.Xaml.Flyouts
{
    partial class ReportBugFlyout
    {
        private ReportBugFlyout root;
        private TextBlock ErrorTextBlock;
        private ProgressRing ProgressRing;
        private Button SubmitButton;

        private bool _contentLoaded;

        public void InitializeComponent()
        {
            if (_contentLoaded)
                return;
            _contentLoaded = true;

            Application.LoadComponent(this, new Uri("ms-appx:///Telvelor.Common/UI/Xaml/Flyouts/ReportBugFlyout.xaml"));

            root = (ReportBugFlyout)FindName("root");
            ErrorTextBlock = (TextBlock)FindName("ErrorTextBlock");
            ProgressRing = (ProgressRing)FindName("ProgressRing");
            SubmitButton = (Button)FindName("SubmitButton");

            SubmitButton.Click += OnSubmitClick;
        }
    }
}
