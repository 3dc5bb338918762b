// Stands in for the code the UWP XAML compiler generates for
// 002_PyTutor/src/Views/Editor.xaml (the compiler is absent off Windows).
using System;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using PyTutor.UI.Controls;

namespace PyTutor.Views
{
    partial class EditorView
    {
        private AppBarToggleButton ShowHideLineNumber;
        private SyntaxEditor Editor;

        private bool _contentLoaded;

        public void InitializeComponent()
        {
            if (_contentLoaded)
                return;
            _contentLoaded = true;

            Application.LoadComponent(this, new Uri("ms-appx:///Views/Editor.xaml"));

            ShowHideLineNumber = (AppBarToggleButton)FindName("ShowHideLineNumber");
            Editor = (SyntaxEditor)FindName("Editor");
        }
    }
}
