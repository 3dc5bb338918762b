// Stands in for the code the UWP XAML compiler generates for
// 002_PyTutor/src/Flyouts/ExportFlyout.xaml (the compiler is absent off Windows).
using System;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;

namespace PyTutor.Flyouts
{
    partial class ExportFlyout
    {
        private Button ExportButton;
        private RadioButton TargetOption1;
        private RadioButton TargetOption2;
        private RadioButton TargetOption3;
        private RadioButton TargetOption4;
        private ProgressRing ProgressRing;
        private Image ImagePreview;

        private bool _contentLoaded;

        public void InitializeComponent()
        {
            if (_contentLoaded)
                return;
            _contentLoaded = true;

            Application.LoadComponent(this, new Uri("ms-appx:///Flyouts/ExportFlyout.xaml"));

            ExportButton = (Button)FindName("ExportButton");
            TargetOption1 = (RadioButton)FindName("TargetOption1");
            TargetOption2 = (RadioButton)FindName("TargetOption2");
            TargetOption3 = (RadioButton)FindName("TargetOption3");
            TargetOption4 = (RadioButton)FindName("TargetOption4");
            ProgressRing = (ProgressRing)FindName("ProgressRing");
            ImagePreview = (Image)FindName("ImagePreview");

            ExportButton.Click += OnExportClick;
            TargetOption1.Checked += HandleRadioButtonChecked;
            TargetOption2.Checked += HandleRadioButtonChecked;
            TargetOption3.Checked += HandleRadioButtonChecked;
            TargetOption4.Checked += HandleRadioButtonChecked;
        }
    }
}
