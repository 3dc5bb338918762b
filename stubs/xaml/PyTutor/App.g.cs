// Stands in for the code the UWP XAML compiler generates for
// 002_PyTutor/src/App.xaml (the compiler is absent off Windows).
using System;
using Windows.UI.Xaml;

namespace PyTutor
{
    partial class App
    {
        private bool _contentLoaded;

        public void InitializeComponent()
        {
            if (_contentLoaded)
                return;
            _contentLoaded = true;

            Application.LoadComponent(this, new Uri("ms-appx:///App.xaml"));
        }

        public static void Main(string[] args)
        {
            Application.Start(p => new App());
        }
    }
}
