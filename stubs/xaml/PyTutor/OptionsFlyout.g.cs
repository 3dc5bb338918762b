// Stands in for the code the UWP XAML compiler generates for
// 002_PyTutor/src/Flyouts/OptionsFlyout.xaml (the compiler is absent off Windows).
using System;
using Windows.UI.Xaml;

namespace PyTutor.Flyouts
{
    partial class OptionsFlyout
    {
        private OptionsFlyout root;

        private bool _contentLoaded;

        public void InitializeComponent()
        {
            if (_contentLoaded)
                return;
            _contentLoaded = true;

            Application.LoadComponent(this, new Uri("ms-appx:///Flyouts/OptionsFlyout.xaml"));

            root = (OptionsFlyout)FindName("root");
        }
    }
}
