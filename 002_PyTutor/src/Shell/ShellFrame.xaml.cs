/*
 * Runs the Python shell as a tabbed frame whose tabs are script tabs. The base frame's add command
 * adds an empty script tab, and the open-file button adds a tab for a chosen .py file. Other
 * buttons close every tab, switch to the tutor through a shared ViewManager command, or pin a
 * start-screen tile that launches with the "-shell" argument.
 */
using Telvelor.Extensions;
using Telvelor.UI.Xaml;
using Telvelor.UI.Xaml.Controls;
using System;
using Windows.Storage;
using Windows.Storage.Pickers;
using Windows.UI.Popups;
using Windows.UI.StartScreen;
using Windows.UI.Xaml;

namespace PyTutor.Shell
{
    public sealed partial class ShellFrame : TabbedFrame
    {
        public ShellFrame()
        {
            this.InitializeComponent();
            // Each add command raised by the base frame now creates a fresh empty script tab.
            base.AddCommandExecuted += OnAddButtonClicked;
        }

        private void OnAddButtonClicked(object sender, EventArgs e)
        {
            base.Add(ScriptTab.Create());
        }

        private void OnSwitchVisualizer(object sender, RoutedEventArgs e)
        {
            ViewManager.OpenTutorCommand.Execute(null);
        }

        private async void OnPintoStartClicked(object sender, RoutedEventArgs e)
        {
            // The failure is kept here and reported after the try/catch, so the dialog is awaited
            // outside the catch block.
            Exception exception = null;
            try
            {
                // Arguments are tile id, display name, activation arguments, logo and size, so
                // launching from this tile passes "-shell" to the app.
                var tile = new SecondaryTile(
                    "PythonShell", "Python Shell", "-shell",
                    new Uri("ms-appx:///Assets/Logo.scale-100.png"), TileSize.Square150x150);

                tile.VisualElements.ShowNameOnSquare150x150Logo = true;
                tile.VisualElements.ShowNameOnWide310x150Logo = true;
                await tile.RequestCreateAsync();
            }
            catch (Exception ex)
            {
                exception = ex;
            }

            if (exception != null)
            {
                await new MessageDialog(
                    "Something wents wrong while trying to pin tile\n\n" +
                    $"Exception Message: {exception.Message}",
                    "Failed to Pin Tile").TryShowAsync();
            }
        }

        private async void OnOpenFileClick(object sender, RoutedEventArgs e)
        {
            FileOpenPicker picker = new FileOpenPicker();
            picker.FileTypeFilter.Add(".py");

            // The picker returns null when the user cancels, which the check below turns into a
            // no-op.
            StorageFile file = await picker.PickSingleFileAsync();

            if (file != null)
            {
                this.Add(ScriptTab.Create(file));
            }
        }

        private void OnCloseAllClick(object sender, RoutedEventArgs e)
        {
            // Closing from the last tab keeps every close a plain removal at the end.
            while (Tabs.Count > 0)
            {
                // The loop only ends because CloseTab removes the tab from Tabs.
                CloseTab(Tabs[Tabs.Count - 1]);
            }
        }
    }
}
