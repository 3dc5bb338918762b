/*
 * Drives one script tab: it owns a Python engine whose output and error events append runs to the
 * tab's console paragraph, with errors in red, and it rearranges the tab's two panes on load and
 * on each size change. Execute clears the console, runs the editor text through the engine, and
 * shows a dialog if an exception comes back. Save writes to the remembered file, or asks for one
 * with a save picker first. Load and save both set the remembered file and header before the I/O,
 * and drop the file if the I/O fails, so the next save asks again.
 */
using Telvelor.ApplicationModel;
using Telvelor.Extensions;
using Telvelor.UI.Commands;
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Windows.Foundation;
using Windows.Storage;
using Windows.Storage.Pickers;
using Windows.UI;
using Windows.UI.Popups;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Documents;
using Windows.UI.Xaml.Media;

namespace PyTutor.Shell.Models
{
    public class ScriptTabModel : ViewModel<ScriptTab>
    {
        private RelayCommand _SaveCommand;
        private RelayCommand _ExecuteCommand;
        private StorageFile _File;
        /// <summary>
        /// One brush is shared by every error run this tab adds.
        /// </summary>
        private readonly SolidColorBrush errorTextForeground = new SolidColorBrush(Colors.Red);

        public ScriptTabModel(ScriptTab view)
            : base(view)
        {
            Engine = new PythonEngine();
            // The handlers are attached once per model, so engine output reaches the console for
            // every later run.
            Engine.OutputDataRecieved += new EventHandler<DataRecievedEventArgs>(OnOutputDataRecieved);
            Engine.ErrorDataRecieved += new EventHandler<DataRecievedEventArgs>(OnErrorDataRecieved);
        }

        protected async override void OnViewLoaded()
        {
            // The engine is loaded before the first layout pass, and the view's current width is
            // applied so the panes match the window before any size change arrives.
            await Engine.Load();
            UpdateLayout(View.ActualWidth);
            base.OnViewLoaded();
        }

        protected override void OnViewSizeChanged(Size newSize)
        {
            UpdateLayout(newSize.Width);
        }

        private void UpdateLayout(double width)
        {
            // Below 800 the panes stack: the left pane spans three columns in one row and the
            // right pane sits below it at row 2, column 0. At 800 or more they sit side by side:
            // the left pane spans three rows and the right pane sits in column 2, row 0. A width
            // of 799.5, for example, stacks them.
            if (width < 800)
            {
                LeftPaneRowSpan = 1;
                LeftPaneColSpan = 3;
                RightPaneCol = 0;
                RightPaneRow = 2;
            }
            else
            {
                LeftPaneRowSpan = 3;
                LeftPaneColSpan = 1;
                RightPaneCol = 2;
                RightPaneRow = 0;
            }
        }

        public PythonEngine Engine { get; private set; }

        private void OnOutputDataRecieved(object sender, DataRecievedEventArgs e)
        {
            // Each output chunk becomes its own run, and no line break is added, so the text is
            // shown exactly as it was received.
            View.ConsoleContent.Inlines.Add(new Run()
            {
                Text = e.Data
            });
        }

        private void OnErrorDataRecieved(object sender, DataRecievedEventArgs e)
        {
            View.ConsoleContent.Inlines.Add(new Run()
            {
                Text = e.Data,
                Foreground = errorTextForeground
            });
        }

        #region Properties

        /// <summary>
        /// These properties are write-only: each setter writes the grid attached property straight
        /// onto the view's pane, with no stored value or change notification.
        /// </summary>
        public int LeftPaneRowSpan
        {
            set { Grid.SetRowSpan(View.LeftPane, value); }
        }

        public int LeftPaneColSpan
        {
            set { Grid.SetColumnSpan(View.LeftPane, value); }
        }

        public int RightPaneCol
        {
            set { Grid.SetColumn(View.RightPane, value); }
        }

        public int RightPaneRow
        {
            set { Grid.SetRow(View.RightPane, value); }
        }

        #endregion

        #region Commands

        public ICommand SaveCommand
        {
            get
            {
                // The command is created on the first get and reused afterwards.
                return _SaveCommand ??
                    (_SaveCommand = new RelayCommand(Execute_SaveCommand));
            }
        }

        private void Execute_SaveCommand()
        {
            if (_File == null)
            {
                // With no remembered file, the picker suggests the tab header as the name, starts
                // in the documents library, and offers only .py.
                var picker = new FileSavePicker()
                {
                    SuggestedFileName = View.Header.ToString(),
                    SuggestedStartLocation = PickerLocationId.DocumentsLibrary,
                };
                picker.FileTypeChoices.Add("Python Script File", new List<string>() { ".py" });

                // SaveFile is handed to the picker as the callback for the chosen file.
                picker.SaveFile(SaveFile);
            }
            else
                SaveFile(_File);
        }

        public ICommand ExecuteCommand
        {
            get
            {
                return _ExecuteCommand ??
                    (_ExecuteCommand = new RelayCommand(Execute_ExecuteCommand));
            }
        }

        private async void Execute_ExecuteCommand()
        {
            // The console is cleared so that only this run's output shows.
            View.ConsoleContent.Inlines.Clear();

            // Carriage returns become line feeds, so "a\r\nb" reaches the engine as "a\n\nb".
            var exception = await Engine.ExecuteScript(View.Text.Replace('\r', '\n'));

            // The engine reports failure by returning an exception rather than throwing it; null
            // means the script ran.
            if (exception != null)
                await new MessageDialog(
                    "Something wents wrong while trying to execute your script. Error message: " + exception.Message,
                    "Failed to Execute Script")
                    .TryShowAsync();
        }

        #endregion

        #region File Handling

        public async void LoadFile(StorageFile file)
        {
            IsWorking = true;
            // The file and header are set before the read, so the tab points at the new file even
            // while loading. A file that cannot be read is let go again, so Save asks for a new one
            // rather than overwriting it.
            _File = file;
            View.Header = file.Name;
            Exception exception = null;
            try
            {
                View.Text = await FileIO.ReadTextAsync(file);
            }
            catch (Exception ex)
            {
                exception = ex;
                _File = null;
            }
            IsWorking = false;

            // The dialog waits until IsWorking has been reset, so the busy state does not stay on
            // while the message is shown.
            if (exception != null)
                await new MessageDialog(
                    "Something went wrong while trying to load the file. Error message: " + exception.Message,
                    "Failed to Load File")
                    .TryShowAsync();
        }

        public async void SaveFile(StorageFile file)
        {
            IsWorking = true;
            _File = file;
            // The header follows the target file, so a picked "demo.py" renames the tab.
            View.Header = file.Name;
            // As in LoadFile, a file that cannot be written is let go.
            Exception exception = null;
            try
            {
                await FileIO.WriteTextAsync(file, View.Text);
            }
            catch (Exception ex)
            {
                exception = ex;
                _File = null;
            }
            IsWorking = false;

            if (exception != null)
                await new MessageDialog(
                    "Something went wrong while trying to save the file. Error message: " + exception.Message,
                    "Failed to Save File")
                    .TryShowAsync();
        }

        #endregion
    }
}
