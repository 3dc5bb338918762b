/*
 * Backs the Python script editor page. The script text lives only in the view's text box, reached
 * through Script, while this model keeps the title, search query and app bar state. A page can
 * arrive with a file, a history item or a title/script string array, and each fills the editor
 * much as the Open command and the state restore do. Visualize checks the script length and passes
 * the title and script on to the visualizer page. Commands are built on first read and then
 * reused, and page state keeps the text and title under "Code" and "Title".
 */
using Telvelor.ApplicationModel;
using Telvelor.ApplicationModel.Navigation;
using Telvelor.Extensions;
using Telvelor.UI.Commands;
using Windows.Storage.Pickers;
using PyTutor.Views;
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Input;
using Windows.Storage;
using Windows.UI.Xaml.Controls;
using Telvelor;
using PyTutor.Shell;
using Windows.UI.Popups;
using PyTutor.Data;

namespace PyTutor.Models
{
    public class EditorViewModel : PageViewModel<EditorView>
    {
        public EditorViewModel(EditorView page) : base(page)
        {
            // Starts with a placeholder title, "Untitled " followed by whatever
            // History.GuessNextSessionPostfix returns; a loaded file, history item or restored
            // state replaces it.
            Title = "Untitled " + History.GuessNextSessionPostfix();
        }

        /// <summary>
        /// A null parameter is ignored, so plain navigation keeps whatever the constructor and
        /// state restore have set.
        /// </summary>
        protected async override void OnParameterRecieved(object parameter)
        {
            if (parameter != null)
            {
                IsWorking = true;

                // Runs the handler registered for the parameter's type; the three handlers cover a
                // picked file, a script history entry and the title/script array that
                // Execute_VisualizeCommand sends.
                await parameter.InvokeTypeHandlerAsync(new Dictionary<Type, Func<object, Task>>
                {
                    { typeof(StorageFile), async e=>
                    {
                        // A file that cannot be read leaves the page as it is and says so.
                        Exception exception = null;
                        try
                        {
                            var script = await FileIO.ReadTextAsync((StorageFile)e);
                            Script = script;
                            // The title is taken from the file's display name only after the text
                            // is in the editor and a 100 ms pause has passed.
                            await Task.Delay(100);
                            Title = ((StorageFile)e).DisplayName;
                        }
                        catch (Exception ex)
                        {
                            exception = ex;
                        }
                        if (exception != null)
                            await ShowFileError("Failed to Open File", exception);
                    }},
                    { typeof(ScriptHistoryItem), async e=>{
                            // Runs with no await inside the lambda, so the text and title are both
                            // set before IsWorking is cleared.
                            LoadRecentScript((ScriptHistoryItem)e);
                    }},
                    { typeof(string[]), async e=>{
                            LoadVisualizerScript((string[])e);
                    }}
                });

                // Set only after the awaited handler returns; each handler keeps its failures to
                // itself.
                IsWorking = false;
            }
        }

        void LoadRecentScript(ScriptHistoryItem history)
        {
            Script = history.Script;
            Title = history.Title;
        }

        /// <summary>
        /// Expects at least two elements: index 0 is the title and index 1 the script, the same
        /// layout Execute_VisualizeCommand sends; a shorter array throws IndexOutOfRangeException.
        /// </summary>
        void LoadVisualizerScript(string[] p)
        {
            Script = p[1];
            Title = p[0];
        }

        #region Title Property

        string _Title;
        public string Title
        {
            get { return _Title; }
            set
            {
                if (_Title != value)
                {
                    _Title = value;
                    // Notifies the Visualize command on every title change; the getter creates the
                    // command when needed, so this also works when called from the constructor.
                    VisualizeCommand.RaiseCanExecuteChanged();
                    RaisePropertyChanged("Title");
                }
            }
        }
        #endregion
        #region Script Property

        /// <summary>
        /// Has no field or change notification of its own: reads and writes go straight to the
        /// view's text, so bindings are not told when the text changes.
        /// </summary>
        public string Script
        {
            get { return View.Text; }
            set { View.Text = value; }
        }
        #endregion

        #region Visualize Command
        RelayCommand _VisualizeCommand;
        public RelayCommand VisualizeCommand
        {
            get
            {
                if (_VisualizeCommand == null)
                {
                    _VisualizeCommand = new RelayCommand(Execute_VisualizeCommand);
                }
                return _VisualizeCommand;
            }
        }

        async void Execute_VisualizeCommand()
        {
            // Accepts only scripts of 11 up to Settings.ScriptLength characters, so a 10-character
            // script gets the "write some python" message. Each carriage return becomes a line
            // feed before navigation, so a Windows CR LF line end turns into two line feeds.
            if (Script.Length <= 10)
                await new Windows.UI.Popups.MessageDialog("Please write some python script to visualize").TryShowAsync();
            else if (Script.Length > Settings.ScriptLength)
                await new Windows.UI.Popups.MessageDialog("Please write python script having maximum of " + Settings.ScriptLength + " chars.").TryShowAsync();
            else
                View.Frame.Navigate(typeof(VisualizerView), new string[] { Title, Script.Replace('\r','\n') });
        }

        #endregion

        #region ShowAppBar Command

        RelayCommand _ShowAppBarCommand;
        public ICommand ShowAppBarCommand
        {
            get
            {
                if (_ShowAppBarCommand == null)
                {
                    _ShowAppBarCommand = new RelayCommand(Execute_ShowAppBarCommand);
                }
                return _ShowAppBarCommand;
            }
        }

        void Execute_ShowAppBarCommand()
        {
            // Flips the app bar between open and closed; the setter raises IsAppbarOpen only when
            // the value actually changes.
            IsAppbarOpen = !IsAppbarOpen;
        }
        #endregion
        #region IsAppbarOpen Property

        bool _IsAppbarOpen;
        public bool IsAppbarOpen
        {
            get { return _IsAppbarOpen; }
            set
            {
                if (_IsAppbarOpen != value)
                {
                    _IsAppbarOpen = value;
                    RaisePropertyChanged("IsAppbarOpen");
                }
            }
        }
        #endregion

        #region SnippetsFlyout Property

        MenuFlyout _SnippetsFlyout;
        public MenuFlyout SnippetsFlyout
        {
            get
            {
                // The flyout is built once, on first read, from Data.DataSource.Snippets; with no
                // snippet list it stays empty, and snippets added later do not appear.
                if (_SnippetsFlyout == null)
                {
                    _SnippetsFlyout = new MenuFlyout();
                    if (Data.DataSource.Snippets != null)
                    {
                        foreach (var item in Data.DataSource.Snippets)
                        {
                            // Each item carries its Snippet as the command parameter, which
                            // InsertSnippetCommand hands to Execute_InsertSnippetCommand.
                            _SnippetsFlyout.Items.Add(new MenuFlyoutItem()
                            {
                                 Text = item.Title,
                                 CommandParameter = item,
                                 Command = this.InsertSnippetCommand
                            });
                        }
                    }
                }
                return _SnippetsFlyout;
            }
        }

        #endregion
        #region InsertSnippet Command
        ParameterizedCommand<Snippet> _InsertSnippetCommand;
        public ICommand InsertSnippetCommand
        {
            get
            {
                if (_InsertSnippetCommand == null)
                {
                    _InsertSnippetCommand = new ParameterizedCommand<Snippet>(Execute_InsertSnippetCommand);
                }
                return _InsertSnippetCommand;
            }
        }

        void Execute_InsertSnippetCommand(Snippet snippet)
        {
            // Adds the snippet through the view's AppendText instead of replacing the whole text.
            View.AppendText(snippet.Script);
        }
        #endregion
        #region FindNext Command
        RelayCommand _FindNextCommand;
        public ICommand FindNextCommand
        {
            get
            {
                if (_FindNextCommand == null)
                {
                    _FindNextCommand = new RelayCommand(Execute_FindNextCommand, CanExecute_FindNextCommand);
                }
                return _FindNextCommand;
            }
        }

        bool CanExecute_FindNextCommand()
        {
            // Find Next is disabled while the query is null or empty.
            return !string.IsNullOrEmpty(SearchQuery);
        }

        void Execute_FindNextCommand()
        {
            // Looks from the caret (the end of the last match) on, ignoring case, and from the top
            // again when nothing is left below it.
            var text = Script;
            // Math.Min keeps the start index within the text, so IndexOf does not throw when the
            // selection ends past the text. With text abcabc and query b, a caret at 2 finds index
            // 4; a caret at 5 finds nothing there, so the search wraps and finds index 1.
            var index = text.IndexOf(SearchQuery, Math.Min(View.SelectionEnd, text.Length), StringComparison.OrdinalIgnoreCase);
            if (index == -1)
            {
                index = text.IndexOf(SearchQuery, StringComparison.OrdinalIgnoreCase);
            }
            if (index != -1)
            {
                // When nothing matches anywhere, the selection is left as it was.
                View.Select(index, SearchQuery.Length);
            }
        }
        #endregion

       
        #region FormatCode Command
        RelayCommand _FormatCodeCommand;
        public ICommand FormatCodeCommand
        {
            get
            {
                if (_FormatCodeCommand == null)
                {
                    _FormatCodeCommand = new RelayCommand(Execute_FormatCodeCommand);
                }
                return _FormatCodeCommand;
            }
        }

        void Execute_FormatCodeCommand()
        {
            // Replaces the whole text with what ScriptHelpers.FormatScript returns for it.
            View.Text = ScriptHelpers.FormatScript(View.Text);
        }
        #endregion

        #region ConvertTab2Space Command

        RelayCommand _ConvertTab2SpaceCommand;
        public ICommand ConvertTab2SpaceCommand
        {
            get
            {
                if (_ConvertTab2SpaceCommand == null)
                {
                    _ConvertTab2SpaceCommand = new RelayCommand(Execute_ConvertTab2SpaceCommand);
                }
                return _ConvertTab2SpaceCommand;
            }
        }

        void Execute_ConvertTab2SpaceCommand()
        {
            // Each tab becomes four spaces wherever it appears, not padding to the next tab stop,
            // so a tab after two characters still adds four.
            View.Text = View.Text.Replace("\t", "    ");
        }
        #endregion

        #region Save Command
        RelayCommand _SaveCommand;
        public ICommand SaveCommand
        {
            get
            {
                if (_SaveCommand == null)
                {
                    _SaveCommand = new RelayCommand(Execute_SaveCommand);
                }
                return _SaveCommand;
            }
        }

        void Execute_SaveCommand()
        {
            var picker = new FileSavePicker();
            // Suggests the current title as the file name and offers only the .py type.
            picker.SuggestedFileName = Title;
            picker.SuggestedStartLocation = PickerLocationId.DocumentsLibrary;
            picker.FileTypeChoices.Add("Python Script File", new List<string>() { ".py" });
            picker.SaveFile(async file =>
            {
                IsWorking = true;
                // Shows the saving message while the write is under way.
                LoadingMessage = Resources.GetString("MSG_SAVEING");
                Exception exception = null;
                try
                {
                    await FileIO.WriteTextAsync(file, Script);
                }
                catch (Exception ex)
                {
                    exception = ex;
                }
                // The working state is cleared before any error dialog, so the page is no longer
                // marked busy while the dialog is up.
                IsWorking = false;
                if (exception != null)
                    await ShowFileError("Failed to Save File", exception);
            });
        }
        #endregion
        #region Open Command
        RelayCommand _OpenCommand;
        public ICommand OpenCommand
        {
            get
            {
                if (_OpenCommand == null)
                {
                    _OpenCommand = new RelayCommand(Execute_OpenCommand);
                }
                return _OpenCommand;
            }
        }

        void Execute_OpenCommand()
        {
            var picker = new FileOpenPicker();
            picker.SuggestedStartLocation = PickerLocationId.DocumentsLibrary;
            picker.FileTypeFilter.Add(".py");
            // Unlike a file passed as a navigation parameter, opening through the picker replaces
            // only the text and keeps the current title.
            picker.OpenFile(async file =>
            {
                IsWorking = true;
                Exception exception = null;
                try
                {
                    var script = await FileIO.ReadTextAsync(file);
                    Script = script;
                }
                catch (Exception ex)
                {
                    exception = ex;
                }
                IsWorking = false;
                if (exception != null)
                    await ShowFileError("Failed to Open File", exception);
            });
        }

        /// <summary>
        /// Tells the user that a file could not be opened or saved; the page is left as it was.
        /// </summary>
        static async Task ShowFileError(string title, Exception exception)
        {
            await new MessageDialog("Error message: " + exception.Message, title).TryShowAsync();
        }

        #endregion

        #region SearchQuery Property

        string _SearchQuery;
        public string SearchQuery
        {
            get { return _SearchQuery; }
            set
            {
                if (_SearchQuery != value)
                {
                    _SearchQuery = value;
                    // Tells Find Next to recheck its enabled state, which depends on the query.
                    _FindNextCommand.RaiseCanExecuteChanged();
                    RaisePropertyChanged("SearchQuery");
                }
            }
        }
        #endregion



        #region Load/Save Page State

        protected override void OnLoadState(PageState pageState)
        {
            base.OnLoadState(pageState);
            // Restores the title and code that OnSaveState wrote under the same keys, with
            // string.Empty passed as the fallback for each.
            Title = pageState.Get("Title", string.Empty);
            View.Text = pageState.Get("Code", string.Empty);
        }


        protected override void OnSaveState(PageState pageState)
        {
            base.OnSaveState(pageState);
            // Saves the view's current text, since the model keeps no copy of the script.
            pageState["Code"] = View.Text;
            pageState["Title"] = Title;
        }
        #endregion
    }

}
