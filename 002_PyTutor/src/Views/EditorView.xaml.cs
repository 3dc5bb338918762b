/*
 * Hosts the script editor and exposes its text and selection to the view model, reaching the inner
 * RichEditBox through GetFirstDescendant for the caret position and range selection. While the
 * page is shown, it answers the system share request with the current script rendered as HTML and
 * titled from ViewModel.Title. The share handler is attached on arrival and detached on leaving,
 * so only the visible editor answers and returning to the page does not add a second handler.
 */
using System;
using System.Linq;
using Windows.UI.Core;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Controls.Primitives;
using Windows.UI.Xaml.Data;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Navigation;
using PyTutor.Models;
using Windows.ApplicationModel.DataTransfer;
using PyTutor.Text;
using PyTutor.Data;
using Telvelor.Extensions;
using Windows.UI.Text;

namespace PyTutor.Views
{
    public sealed partial class EditorView : Page
    {
        public EditorViewModel ViewModel { get; private set; }
        public EditorView()
        {
            ViewModel = new EditorViewModel(this);
            this.InitializeComponent();
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            ViewModel.OnNavigatedTo(e);
            var dataTransferManager = DataTransferManager.GetForCurrentView();
            dataTransferManager.DataRequested += OnDataTransferManagerDataRequest;
        }

        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            ViewModel.OnNavigatedFrom(e);
            var dataTransferManager = DataTransferManager.GetForCurrentView();
            dataTransferManager.DataRequested -= OnDataTransferManagerDataRequest;
        }


        void OnDataTransferManagerDataRequest(DataTransferManager sender, DataRequestedEventArgs args)

        {
            var package = args.Request.Data;
            package.Properties.ApplicationName = "Python Tutor";
            package.Properties.Title = ViewModel.Title;
            package.Properties.Description = "Python Source Code";
            // The script is formatted as HTML and a footer line is appended. CreateHtmlFormat then
            // wraps the result in the header that the Html share format expects. Text is read at
            // the moment of sharing, so any edits made so far are included.
            var formatted = PythonLanguage.FormatAsHtml(this.Text);
            package.SetData(Windows.ApplicationModel.DataTransfer.StandardDataFormats.Html, HtmlFormatHelper.CreateHtmlFormat(formatted + "<br />Shared from <a href='http://store.example/python-tutor'>Python Tutor</a> Store App"));

        }


        public string Text
        {
            get
            {
                return this.Editor.Text;
            }
            set
            {
                this.Editor.Text = value;
            }
        }



        /// <summary>
        /// Hands the text to the editor's SetSelectionText rather than adding it after Text.
        /// </summary>
        public void AppendText(String text)
        {
            Editor.SetSelectionText(text);
        }

        /// <summary>
        /// Where the editor's selection ends, which is the caret when nothing is selected.
        /// </summary>
        public int SelectionEnd
        {
            get { return Editor.GetFirstDescendant<RichEditBox>().Document.Selection.EndPosition; }
        }

        /// <summary>
        /// Selects length characters from start in the editor's edit box and scrolls them into
        /// view; the box takes focus so the selection shows.
        /// </summary>
        public void Select(int start, int length)
        {
            var textView = Editor.GetFirstDescendant<RichEditBox>();
            // The end is exclusive: a start of 10 and a length of 5 select positions 10 through
            // 14.
            textView.Document.Selection.SetRange(start, start + length);
            textView.Document.Selection.ScrollIntoView(PointOptions.None);
            textView.Focus(FocusState.Programmatic);
        }
    }
}
