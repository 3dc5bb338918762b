/*
 * Backs a settings flyout whose markup bindings resolve against the flyout itself. Two toggles
 * read and write straight through to Settings, and a label shows the total size of the files
 * directly in the app's local folder. That size is summed on a background task when the flyout
 * loads and again after the clear-files command runs, and each result is passed to the UI thread
 * before DiskUsage raises PropertyChanged.
 */
using Telvelor.UI.Commands;
using PyTutor.Data;
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using Windows.Storage;
using Windows.UI.Core;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Input;

namespace PyTutor.Flyouts
{
    public sealed partial class OptionsFlyout : SettingsFlyout, INotifyPropertyChanged
    {
        public OptionsFlyout()
        {
            this.InitializeComponent();
            // Bindings in the markup read this flyout's own properties.
            this.DataContext = this;
            this.Loaded += OnLoaded;
        }
        
        private void CalculateSize()
        {
            Task calculateSizeTask = new Task(async () =>
            {
                try
                {
                    // Only files directly in the local folder are counted; subfolders are not
                    // walked.
                    ulong size = 0;
                    // Iterate over all files in the local folder
                    foreach (StorageFile file in await Windows.Storage.ApplicationData.Current.LocalFolder.GetFilesAsync())
                    {
                        size += (await file.GetBasicPropertiesAsync()).Size;
                    }

                    string sizeStr = string.Empty;
                    // Sizes are scaled by 1024 and the first unit whose value is below 1024 is
                    // used; for example 1536 bytes gives kb = 1.5 and mb below 1, so the label
                    // reads "1.5 KB".
                    double mod = 1024.0;
                    double kb = size / mod;
                    double mb = kb / mod;
                    double gb = mb / mod;
                    if (kb < 1)
                        sizeStr = string.Format(Math.Round((double)size, 2).ToString() + " bytes");
                    else if (mb < 1)
                        sizeStr = string.Format(Math.Round(kb, 2).ToString() + " KB");
                    else if (gb < 1)
                        sizeStr = string.Format(Math.Round(mb, 2).ToString() + " MB");
                    else
                        sizeStr = string.Format(Math.Round(gb, 2).ToString() + " GB");

                    // This code runs on a background task, but DiskUsage is bound to the UI, so it
                    // is set through the dispatcher.
                    await Dispatcher.RunAsync(CoreDispatcherPriority.Normal, delegate()
                    {
                        DiskUsage = sizeStr;
                    });
                }
                catch (Exception)
                {
                    // A failure while listing files or reading any file's size shows this message
                    // instead of a partial total.
                    await Dispatcher.RunAsync(CoreDispatcherPriority.Normal, delegate ()
                    {
                        DiskUsage = "Error Calculating Size";
                    });
                }
            });
            calculateSizeTask.Start();
        }


        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            this.CalculateSize();
        }

        /// <summary>
        /// Neither setter raises PropertyChanged, so a change made to Settings elsewhere is not
        /// pushed to the bound control.
        /// </summary>
        public bool InlineNestedObject
        {
            get { return Settings.InlineNestedObjects; }
            set { Settings.InlineNestedObjects = value; }
        }

        public bool ShowReferanceArrows
        {
            get { return Settings.ShowReferanceArrows; }
            set { Settings.ShowReferanceArrows = value; }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string property) { if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs(property)); }

        private string _DiskUsage;
        /// <summary>
        /// The event is raised only when the text differs, so an identical recount does not refresh
        /// the binding.
        /// </summary>
        public string DiskUsage { get { return _DiskUsage; } set { if (_DiskUsage != value) { _DiskUsage = value; OnPropertyChanged("DiskUsage"); } } }

        private RelayCommand _ClearLocalFilesCommand;
        /// <summary>
        /// The command is built on first access and the same instance is returned afterwards.
        /// </summary>
        public System.Windows.Input.ICommand ClearLocalFilesCommand { get { if (_ClearLocalFilesCommand == null) _ClearLocalFilesCommand = new RelayCommand(Execute_ClearLocalFilesCommand); return _ClearLocalFilesCommand; } }
        private void Execute_ClearLocalFilesCommand()
        {
            DiskUsage = "Deleting Files...";
            // Files with the ".dat" extension are kept and every other top-level file is deleted.
            // The extension check is case-sensitive. A file in use is skipped and the rest are
            // still deleted; the recount shows what is left.
            Task deleteTask = new Task(async () =>
            {
                try
                {
                    foreach (StorageFile file in await Windows.Storage.ApplicationData.Current.LocalFolder.GetFilesAsync())
                    {
                        if (System.IO.Path.GetExtension(file.Path) != ".dat")
                            try { await file.DeleteAsync(); } catch (Exception) { }
                    }      
                }
                catch (Exception) { }
                // The recount runs even if listing the files failed, and it replaces "Deleting
                // Files..." with the new total or the error message.
                this.CalculateSize();
            });
            deleteTask.Start();
        }

        private RelayCommand _ClearHistoryCommand;
        public System.Windows.Input.ICommand ClearHistoryCommand { get { if (_ClearHistoryCommand == null) _ClearHistoryCommand = new RelayCommand(Execute_ClearHistoryCommand); return _ClearHistoryCommand; } }
        private void Execute_ClearHistoryCommand()
        {
            History.Clear();
        }
    }
}
