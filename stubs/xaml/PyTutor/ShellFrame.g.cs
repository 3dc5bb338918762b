// Stands in for the code the UWP XAML compiler generates for
// 002_PyTutor/src/Shell/ShellFrame.xaml (the compiler is absent off Windows).
using System;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;

namespace PyTutor.Shell
{
    partial class ShellFrame
    {
        private MenuFlyoutItem SwitchVisualizerItem;
        private MenuFlyoutItem PinToStartItem;
        private MenuFlyoutItem OpenFileItem;
        private MenuFlyoutItem CloseAllItem;

        private bool _contentLoaded;

        public void InitializeComponent()
        {
            if (_contentLoaded)
                return;
            _contentLoaded = true;

            Application.LoadComponent(this, new Uri("ms-appx:///Shell/ShellFrame.xaml"));

            SwitchVisualizerItem = (MenuFlyoutItem)FindName("SwitchVisualizerItem");
            PinToStartItem = (MenuFlyoutItem)FindName("PinToStartItem");
            OpenFileItem = (MenuFlyoutItem)FindName("OpenFileItem");
            CloseAllItem = (MenuFlyoutItem)FindName("CloseAllItem");

            SwitchVisualizerItem.Click += OnSwitchVisualizer;
            PinToStartItem.Click += OnPintoStartClicked;
            OpenFileItem.Click += OnOpenFileClick;
            CloseAllItem.Click += OnCloseAllClick;
        }
    }
}
