// Stands in for the code the UWP XAML compiler generates for
// 002_PyTutor/src/Shell/ScriptTab.xaml (the compiler is absent off Windows).
using System;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Documents;
using PyTutor.UI.Controls;

namespace PyTutor.Shell
{
    partial class ScriptTab
    {
        private ScriptTab Root;
        internal Border LeftPane;
        private SyntaxEditor Editor;
        internal ScrollViewer RightPane;
        private Paragraph ConsoleBox;
        private Button ShowAppBarButton;
        private AppBarButton ExecuteButton;
        private AppBarButton SaveButton;
        private MenuFlyoutItem FormatScriptItem;
        private MenuFlyoutItem ConvertTabItem;
        private AppBarToggleButton ShowHideLineNumber;

        private bool _contentLoaded;

        public void InitializeComponent()
        {
            if (_contentLoaded)
                return;
            _contentLoaded = true;

            Application.LoadComponent(this, new Uri("ms-appx:///Shell/ScriptTab.xaml"));

            Root = (ScriptTab)FindName("Root");
            LeftPane = (Border)FindName("LeftPane");
            Editor = (SyntaxEditor)FindName("Editor");
            RightPane = (ScrollViewer)FindName("RightPane");
            ConsoleBox = (Paragraph)FindName("ConsoleBox");
            ShowAppBarButton = (Button)FindName("ShowAppBarButton");
            ExecuteButton = (AppBarButton)FindName("ExecuteButton");
            SaveButton = (AppBarButton)FindName("SaveButton");
            FormatScriptItem = (MenuFlyoutItem)FindName("FormatScriptItem");
            ConvertTabItem = (MenuFlyoutItem)FindName("ConvertTabItem");
            ShowHideLineNumber = (AppBarToggleButton)FindName("ShowHideLineNumber");

            ShowAppBarButton.Click += OnShowAppBarClick;
            ExecuteButton.Click += OnExecuteClick;
            SaveButton.Click += OnSaveClick;
            FormatScriptItem.Click += OnFormatScriptClick;
            ConvertTabItem.Click += OnCovertTabClick;
        }
    }
}
