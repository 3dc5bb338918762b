// Stands in for the code the UWP XAML compiler generates for
// 002_PyTutor/src/Shell/ShellTab.xaml (the compiler is absent off Windows).
using System;
using Windows.UI.Xaml;

namespace PyTutor.Shell
{
    partial class ShellTab
    {
        private bool _contentLoaded;

        public void InitializeComponent()
        {
            if (_contentLoaded)
                return;
            _contentLoaded = true;

            Application.LoadComponent(this, new Uri("ms-appx:///Shell/ShellTab.xaml"));
        }
    }
}
