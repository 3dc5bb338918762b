/*
 * This is the view for one script tab. A private constructor builds its model and sets it as the
 * data context, and two factories either name a new tab from a static counter or hand a file to
 * the model to load. It exposes the editor text and the console paragraph that the model reads and
 * writes. Its button handlers either edit the text in place or forward to the model's save and
 * execute commands.
 */
using Telvelor.Extensions;
using Telvelor.UI.Xaml.Controls;
using PyTutor.Shell.Models;
using PyTutor.UI.Controls;
using Windows.Storage;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Documents;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Navigation;

namespace PyTutor.Shell
{
    public sealed partial class ScriptTab : TabView
    {
        private const string NewFileNameFormat = "Untitled{0}.py";
        /// <summary>
        /// The counter is shared by all tabs and advanced only by the parameterless Create, so
        /// loaded files use up no numbers; the first new tab is Untitled1.py.
        /// </summary>
        private static int id = 1;

        private ScriptTab()
        {
            this.InitializeComponent();
            ViewModel = new ScriptTabModel(this);
            this.DataContext = ViewModel;
        }

        public ScriptTabModel ViewModel { get; private set; }

        public static ScriptTab Create()
        {
            return new ScriptTab() 
            {
                Header = string.Format(NewFileNameFormat, id++)
            };
        }

        public static ScriptTab Create(StorageFile file)
        {
            var tab = new ScriptTab();
            // LoadFile is not awaited, so the tab is returned while the read may still be running:
            // the header already shows the file name, and the text arrives later.
            tab.ViewModel.LoadFile(file);
            return tab;
        }

        public string Text
        {
            get
            {
                return Editor.Text;
            }
            set
            {
                Editor.Text = value;
            }
        }

        public void AppendText(string text)
        {
            Editor.SetSelectionText(text);
        }

        public Paragraph ConsoleContent
        {
            get { return ConsoleBox; }
        }

        #region UI Events

        private void OnShowAppBarClick(object sender, RoutedEventArgs e)
        {
            this.AppBar.IsOpen = !this.AppBar.IsOpen;
        }

        private void OnCovertTabClick(object sender, RoutedEventArgs e)
        {
            // Each tab character becomes four spaces, so "\tx" becomes "    x".
            Text = Text.Replace("\t", "    ");
        }

        private void OnFormatScriptClick(object sender, RoutedEventArgs e)
        {
            Text = ScriptHelpers.FormatScript(Text);
        }

        private void OnSaveClick(object sender, RoutedEventArgs e)
        {
            // The commands ignore their parameter, so null is passed.
            ViewModel.SaveCommand.Execute(null);
        }

        private void OnExecuteClick(object sender, RoutedEventArgs e)
        {
            ViewModel.ExecuteCommand.Execute(null);
        }

        #endregion
    }
}
