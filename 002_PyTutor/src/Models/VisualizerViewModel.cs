/*
 * Drives the page that shows a Python program's execution traces step by step. A navigation
 * parameter (an example, a saved session, a session file, a history item, or a name-and-script
 * pair) is routed by its runtime type to a loader. The loader gets a trace collection either from
 * stored JSON or by sending the script to the server. That collection then goes to the view's
 * TracesPresenter, or instead to the syntax-error or general error properties. The save, export,
 * pin and edit commands all read the presenter's current state. IsWorking and LoadingMessage, set
 * here but declared in the base class, carry the busy indicator through every load and save.
 */
using Telvelor.ApplicationModel;
using Telvelor.ApplicationModel.Navigation;
using Telvelor.Extensions;
using Telvelor.UI.Commands;
using PyTutor.Data;
using PyTutor.Flyouts;
using PyTutor.Visualizer;
using PyTutor.Visualizer.Traces;
using PyTutor.Views;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Windows.Data.Json;
using Windows.Storage;
using Windows.Storage.Pickers;
using Windows.UI.Popups;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Media.Animation;

namespace PyTutor.Models
{
    /// <summary>
    /// Represents a <see cref="VisualizerView"/>'s ViewModel.
    /// </summary>
    public class VisualizerViewModel : PageViewModel<VisualizerView>
    {
        #region Properties
        #region Script

        /// <summary>
        /// Starts empty. LoadTraces sets it to the failing script when a syntax error comes back,
        /// and to null for every other successful load.
        /// </summary>
        private String _PythonScript = String.Empty;

        /// <summary>
        /// Gets or sets the <see cref="VisualizerViewModel"/> traces script.
        /// </summary>
        public String PythonScript
        {
            get { return this._PythonScript; }
            set
            {
                // The equality check raises PropertyChanged only on a real change. Setting the
                // same value twice notifies the view once.
                if (this._PythonScript != value)
                {
                    this._PythonScript = value;
                    this.RaisePropertyChanged("PythonScript");
                }
            }
        }

        #endregion

        #region SessionName

        private String _SessionName;

        /// <summary>
        /// Gets or sets the name of the current visualization session.
        /// </summary>
        public String SessionName
        {
            get { return this._SessionName; }
            set
            {
                if (this._SessionName != value)
                {
                    this._SessionName = value;
                    this.RaisePropertyChanged("SessionName");
                }
            }
        }

        #endregion

        #region LineNo

        private Int32 _LineNo;

        /// <summary>
        /// Gets or sets the line no on traces working.
        /// </summary>
        public Int32 LineNo
        {
            get { return this._LineNo; }
            set
            {
                if (this._LineNo != value)
                {
                    this._LineNo = value;
                    this.RaisePropertyChanged("LineNo");
                }
            }
        }

        #endregion

        #region Errors

        /// <summary>
        /// Has a public setter, but ErrorMessage's setter is what normally drives it.
        /// </summary>
        private Visibility _ErrorVisibility = Visibility.Collapsed;
        /// <summary>
        /// Gets the error visibility.
        /// </summary>
        public Visibility ErrorVisibility
        {
            get { return this._ErrorVisibility; }
            set
            {
                if (this._ErrorVisibility != value)
                {
                    this._ErrorVisibility = value;
                    this.RaisePropertyChanged("ErrorVisibility");
                }
            }
        }

        private String _ErrorMessage = String.Empty;
        /// <summary>
        /// Gets or sets the current error message.
        /// </summary>
        public String ErrorMessage
        {
            get { return this._ErrorMessage; }
            set
            {
                if (this._ErrorMessage != value)
                {
                    this._ErrorMessage = value;
                    // The visibility follows the message text: null or "" collapses the error
                    // panel, and any other text shows it. OnParameterRecieved sets the message to
                    // null before each load, so a stale error disappears.
                    this.ErrorVisibility = String.IsNullOrEmpty(value) ? Visibility.Collapsed : Visibility.Visible;
                    this.RaisePropertyChanged("ErrorMessage");
                }
            }
        }

        /// <summary>
        /// Is independent of ErrorVisibility. Only ShowSyntaxError makes it visible, and only
        /// OnParameterRecieved collapses it again.
        /// </summary>
        private Visibility _SyntaxErrorVisibility = Visibility.Collapsed;
        /// <summary>
        /// Gets the syntax error visibility.
        /// </summary>
        public Visibility SyntaxErrorVisibility
        {
            get { return this._SyntaxErrorVisibility; }
            set
            {
                if (this._SyntaxErrorVisibility != value)
                {
                    this._SyntaxErrorVisibility = value;
                    this.RaisePropertyChanged("SyntaxErrorVisibility");
                }
            }
        }

        private String _SyntaxErrorMessage;
        /// <summary>
        /// Gets or sets the syntax error messagee.
        /// </summary>
        public String SyntaxErrorMessage
        {
            get { return this._SyntaxErrorMessage; }
            set
            {
                if (this._SyntaxErrorMessage != value)
                {
                    this._SyntaxErrorMessage = value;
                    this.RaisePropertyChanged("SyntaxErrorMessage");
                }
            }
        }

        private String _SyntaxErrorDetail;
        /// <summary>
        /// Gets or sets the syntax error detail.
        /// </summary>
        public String SyntaxErrorDetail
        {
            get { return this._SyntaxErrorDetail; }
            set
            {
                if (this._SyntaxErrorDetail != value)
                {
                    this._SyntaxErrorDetail = value;
                    this.RaisePropertyChanged("SyntaxErrorDetail");
                }
            }
        }
        #endregion

        #region Commands

        private RelayCommand _PinToStartCommand;
        /// <summary>
        /// Gets the pin to start command.
        /// </summary>
        public ICommand PinToStartCommand
        {
            get
            {
                // The command is created lazily on first read, and the same instance is returned
                // on every later read. The other command properties follow the same pattern.
                if (this._PinToStartCommand == null)
                {
                    this._PinToStartCommand = new RelayCommand(this.Execute_PinToStartCommand);
                }
                return this._PinToStartCommand;
            }
        }
        /// <summary>
        /// Handle the exection of PinToStartCommand.
        /// </summary>
        private async void Execute_PinToStartCommand()
        {
            // A failure from saving the session file or from the tile request is captured here and
            // reported in one dialog after the try block.
            Exception ex = null;
            try
            {
                // The session is stored before the tile exists. Whatever string
                // AppStorage.SaveSession returns becomes the tile's arguments.
                var file = await AppStorage.SaveSession(new Session(this.SessionName, this.View.TracesPresenter));
                // The id comes from the current local time's binary form, so pins made at
                // different clock ticks get different ids, such as "Session_" followed by a signed
                // 64-bit number.
                var id = $"Session_{DateTime.Now.ToBinary()}";
                var tile = new Windows.UI.StartScreen.SecondaryTile(
                           tileId: id,
                           displayName: this.SessionName,
                           arguments: file,
                           square150x150Logo: new Uri("ms-appx:///Assets/Logo.scale-100.png"),
                           desiredSize: Windows.UI.StartScreen.TileSize.Square150x150);

                // The outcome of the create request is not checked. A declined pin ends silently,
                // with no dialog.
                await tile.RequestCreateAsync();
            }
            catch (Exception e)
            {
                ex = e;
            }
            if (ex != null)
            {
                await new MessageDialog("Something wents wrong while trying to pin tile" +
                    "\n\nException Message: " + ex.Message, "Failed to Pin Tile").TryShowAsync();
            }
        }

        private RelayCommand _ExportCommand;
        /// <summary>
        /// Gets the export command.
        /// </summary>
        public ICommand ExportCommand
        {
            get
            {
                if (this._ExportCommand == null)
                {
                    this._ExportCommand = new RelayCommand(this.Execute_ExportCommand);
                }
                return this._ExportCommand;
            }
        }
        /// <summary>
        /// Handles the Execution of ExportCommand.
        /// </summary>
        private void Execute_ExportCommand()
        {
            // The bottom app bar is closed first, so the export flyout opens over the page rather
            // than alongside the open bar.
            this.View.BottomAppBar.IsOpen = false;
            new ExportFlyout(this.View.TracesPresenter).Show();
        }

        private RelayCommand _SaveSessionCommand;
        /// <summary>
        /// Gets the save session command.
        /// </summary>
        public ICommand SaveSessionCommand
        {
            get
            {
                if (this._SaveSessionCommand == null)
                {
                    this._SaveSessionCommand = new RelayCommand(this.Execute_SaveSessionCommand);
                }
                return this._SaveSessionCommand;
            }
        }
        /// <summary>
        /// Handles the execution of SaveSessionCommand.
        /// </summary>
        private void Execute_SaveSessionCommand()
        {
            // The picker suggests the current session name, starts in the Documents library and
            // offers only the ".pys" type.
            var sfp = new FileSavePicker();
            sfp.SuggestedFileName = this.SessionName;
            sfp.SuggestedStartLocation = PickerLocationId.DocumentsLibrary;
            sfp.FileTypeChoices.Add("Python Tutor Session", new List<string>() { ".pys" });

            sfp.SaveFile(async (file) =>
            {
                // The busy overlay covers the whole save. After an extra 100 ms pause it is
                // cleared whether or not the save threw, and only then is any error dialog shown.
                this.IsWorking = true;
                this.LoadingMessage = "Saving Session";
                Exception exception = null;
                try
                {
                    await this.SaveSession(file);
                }
                catch (Exception ex)
                {
                    exception = ex;
                }
                await Task.Delay(100);
                this.IsWorking = false;
                if (exception != null)
                    await new MessageDialog("Error message: " + exception.Message, "Failed to Save Session").TryShowAsync();
            });
        }
        /// <summary>
        /// Saves current session to the specified file.
        /// </summary>
        /// <param name="file">File to save session in.</param>
        public async Task SaveSession(StorageFile file)
        {
            // The stored session is named after the chosen file's display name, not SessionName.
            // Saving "Loops" as another file name records that file's name instead.
            var session = new Session(file.DisplayName, this.View.TracesPresenter);
            // Emptied first, so a shorter session leaves no tail of an older one behind, and closed
            // so the file can be opened again.
            using (var stream = await file.OpenStreamForWriteAsync())
            {
                stream.SetLength(0);
                session.SaveToStream(stream);
            }
            // History is keyed by the file's full path, so re-saving to the same path goes to
            // History.AddSession with the same key.
            History.AddSession(file.Path, session);
        }

        private RelayCommand _EditScriptCommand;
        /// <summary>
        /// Gets the edit script command.
        /// </summary>
        public ICommand EditScriptCommand
        {
            get
            {
                if (this._EditScriptCommand == null)
                {
                    this._EditScriptCommand = new RelayCommand(this.Execute_EditScriptCommand);
                }
                return this._EditScriptCommand;
            }
        }
        /// <summary>
        /// Handles the execution of EditScriptCommand.
        /// </summary>
        private void Execute_EditScriptCommand()
        {
            // Passes a two-element array {session name, source script}. This is the same layout
            // that LoadTraceAfterGenerate reads from a String[] parameter.
            this.View.Frame.Navigate(typeof(EditorView), new String[] { this.SessionName, this.View.TracesPresenter.SourceScript });
        }
        #endregion
        #endregion

        #region Methods
        public VisualizerViewModel(VisualizerView page) : base(page) { }
        protected override void OnLoadState(PageState pageState) 
        {
            base.OnLoadState(pageState);
            // Records a visualizer launch every time page state is loaded.
            AppMonitor.VisualizerLaunched();
        }
        /// <summary>
        /// Runs on every navigation parameter. It sets the busy flag, clears any previous error and
        /// syntax error, then awaits the handler chosen by the parameter's runtime type. IsWorking
        /// is cleared only after that handler finishes.
        /// </summary>
        protected async override void OnParameterRecieved(object parameter)
        {
            this.IsWorking = true;
            this.ErrorMessage = null;
            this.SyntaxErrorVisibility = Visibility.Collapsed;

            // Every handler takes Object and casts it back, so the map's key type and the
            // handler's cast must match.
            await parameter.InvokeTypeHandlerAsync(new Dictionary<Type, Func<object, Task>>()
            {
                { typeof(Example), this.LoadExample },
                { typeof(Session), this.LoadSession },
                { typeof(StorageFile), this.LoadSessionFile },
                { typeof(ExampleHistoryItem), this.LoadExampleHistoryItem },
                { typeof(SessionHistoryItem), this.LoadSessionHistoryItem },
                { typeof(String[]), this.LoadTraceAfterGenerate },
            });
            this.IsWorking = false;
        }
        protected override void OnViewLoaded() { }

        /// <summary>
        /// Adapts the typed overload to the Func&lt;object, Task&gt; shape the dispatch map needs.
        /// The other one-line wrappers below do the same.
        /// </summary>
        private async Task LoadExample(Object s) { await this.LoadExample((Example)s); }
        /// <summary>
        /// Loads the specified Example.
        /// </summary>
        /// <param name="example">Example to load</param>
        private async Task LoadExample(Example example)
        {
            // Any failure, from fetching the traces or from LoadTraces, is replaced by one
            // localized message, and the original exception is dropped. If the example yields no
            // traces, LoadTraces reports that itself without throwing, so the example is still
            // added to History.
            this.LoadingMessage = Resources.GetString("LOADING_EXAMPLE");
            try
            {
                this.SessionName = example.Title;
                await this.LoadTraces(await example.GetTraces());
                History.Add(example);
            }
            catch
            {
                this.ErrorMessage = Resources.GetString("ERROR_LOADING_EXAMPLE");
            }
        }

        private async Task LoadExampleHistoryItem(object s) { await this.LoadExample((ExampleHistoryItem)s); }
        /// <summary>
        /// Loads an Example from history.
        /// </summary>
        /// <param name="example">History Item</param>
        private async Task LoadExample(ExampleHistoryItem example)
        {
            // Mirrors the Example overload for an entry taken from history, and re-adds the entry
            // to History after a load that did not throw.
            this.LoadingMessage = Resources.GetString("LOADING_EXAMPLE");
            try
            {
                this.SessionName = example.Title;
                await this.LoadTraces(await example.GetTraces());
                History.Add(example);
            }
            catch
            {
                this.ErrorMessage = Resources.GetString("ERROR_LOADING_EXAMPLE");
            }
        }

        private async Task LoadSession(Object s) { await this.LoadSession((Session)s); }
        /// <summary>
        /// Loads the specified Session object.
        /// </summary>
        /// <param name="session">Session to load.</param>
        private async Task LoadSession(Session session)
        {
            // Restores from the session's stored JSON and resumes at its stored CurrentStep, with
            // no server call. Nothing is added to history here; the callers that need it do that
            // themselves.
            this.LoadingMessage = Resources.GetString("LOADING_SESSION");
            try
            {
                this.SessionName = session.SessionName;
                await this.LoadTraces(VisualTracesCollection.LoadJson(session.Json), session.CurrentStep);
            }
            catch (Exception) { this.ErrorMessage = Resources.GetString("ERROR_LOADING_SESSION"); }
        }

        private async Task LoadSessionFile(Object s) { await this.LoadSession((StorageFile)s); }
        /// <summary>
        /// Loads the specified session file.
        /// </summary>
        /// <param name="sessionFile">Session file to Load</param>
        private async Task LoadSession(StorageFile sessionFile)
        {
            this.LoadingMessage = Resources.GetString("LOADING_SESSION");
            try
            {
                Session session;
                // The read stream is closed as soon as the session is parsed, before traces are
                // loaded.
                using (var istream = await sessionFile.OpenStreamForReadAsync())
                    session = Session.ReadFromStream(istream);
                this.SessionName = session.SessionName;
                await this.LoadTraces(VisualTracesCollection.LoadJson(session.Json), session.CurrentStep);
                // Runs only if reading and loading did not throw, keyed by the file's path.
                History.AddSession(sessionFile.Path, session);
            }
            catch { this.ErrorMessage = Resources.GetString("ERROR_LOADING_SESSION"); }
        }

        private async Task LoadSessionHistoryItem(Object s)
        {
            var h = (SessionHistoryItem)s;
            await this.LoadSession(h.Session);
            // LoadSession catches its own errors, so this history entry is added even when the
            // session failed to load.
            History.AddSession(h.FullPath, h.Session);
        }

        /// <summary>
        /// Loads traces on specified script and user inputs.
        /// </summary>
        /// <param name="script">Python script.</param>
        /// <param name="inputs">User inputs.</param>
        /// <param name="step">Current line no.</param>
        public async void LoadTraces(String script, String[] inputs, int step = 1)
        {
            // Being async void, this cannot be awaited by its caller, so it manages IsWorking on
            // its own. A server or parse failure surfaces as ErrorMessage with the exception's
            // message.
            this.IsWorking = true;
            this.LoadingMessage = Resources.GetString("FEEDING_INPUT");
            try
            {
                var traces = await VisualizerViewModel.FetchTraces(script, inputs);
                await this.LoadTraces(traces, step);
            }
            catch (Exception e) { this.ErrorMessage = e.Message; }
            this.IsWorking = false;
        }

        private async Task LoadTraceAfterGenerate(Object s)
        {
            // Expects at least two elements, [0] the session name and [1] the script, for example
            // {"Loops", "for i in range(3): print(i)"}. History.AddScript runs after the load
            // attempt, whether or not it succeeded.
            var inputs = s as String[];
            this.SessionName = inputs[0];
            await this.LoadTraceAfterGenerate(inputs[1]);
            History.AddScript(inputs[0], inputs[1]);
        }
        /// <summary>
        /// Load traces for the specified python script without user user inputs.
        /// </summary>
        /// <param name="script">Python script</param>
        private async Task LoadTraceAfterGenerate(String script)
        {
            // The script runs with no user inputs, so an empty array is sent.
            this.LoadingMessage = Resources.GetString("PING_SERVER");
            try
            {
                var traces = await VisualizerViewModel.FetchTraces(script, new String[0]);
                await this.LoadTraces(traces);
            }
            catch (Exception e) { this.ErrorMessage = e.Message; }
        }
        /// <summary>
        /// Loads the specified traces.
        /// </summary>
        /// <param name="traces">Traces to be loaded.</param>
        /// <param name="step">Current line no.</param>
        private async Task LoadTraces(VisualTracesCollection traces, int step = 1)
        {
            // Notifies the view of PythonScript before any branch below can change it.
            this.RaisePropertyChanged("PythonScript");//Notify Script Change
            // With a null or empty collection, the error message is shown and the presenter keeps
            // whatever it showed before.
            if (traces == null || traces.Count == 0)
            {
                this.ErrorMessage = Resources.GetString("ERROR_TRACES_NULL_EMPTY");
                return;
            }
            //Syntax Error
            else if (traces.Count == 1 && traces[0].TraceType == VisualizerTraceType.SyntaxError)
            {
                this.PythonScript = traces.Script;
                this.ShowSyntaxError((SyntaxErrorTrace)traces[0]);
                return;
            }
            this.PythonScript = null;//Set to null so that traces with empty script didn't get update
            //Initiate Traces
            await Task.Delay(1000);
            // The step is passed through unchanged. Fresh script runs use the default 1, and
            // restored sessions use their saved CurrentStep.
            this.View.TracesPresenter.LoadTraces(traces, step);
        }

        private void ShowSyntaxError(SyntaxErrorTrace syntaxError)
        {
            this.SyntaxErrorVisibility = Visibility.Visible;
            this.SyntaxErrorMessage = syntaxError.Message;
            this.SyntaxErrorDetail = $"At Line {syntaxError.LineNo} Offset {syntaxError.Offset}";
            this.LineNo = syntaxError.LineNo;
            AppMonitor.SyntaxError();
        }

        /// <summary>
        /// Fetch traces from the server for the specified script.
        /// </summary>
        /// <param name="script">Python script</param>
        /// <param name="inputs">User inputs.</param>
        public async static Task<VisualTracesCollection> FetchTraces(String script, ICollection<String> inputs)
        {
            string json;
            try
            {
                // Requests the object-graph form of the visualization for the script and inputs.
                json = await Server.Visualize(script, inputs, VisualizationType.ObjectGraph);
            }
            catch (Exception e)
            {
                // Any exception from the server call is logged as a connectivity error and wrapped
                // in a localized message, with the original kept as InnerException. Callers
                // display only the outer message, so every such failure, such as a timeout, shows
                // the same text.
                AppMonitor.ConnectivityError();
                throw new Exception(Resources.GetString("ERROR_PING_SERVER"), e);
            }
            // A null or empty reply is reported separately from a failed call and is not logged as
            // a connectivity error.
            if (String.IsNullOrEmpty(json)) { throw new Exception(Resources.GetString("EMPTY_SERVER_RESPONSE")); }
            // Exceptions from parsing the JSON are not wrapped here, so they reach the caller as
            // they are.
            return VisualTracesCollection.LoadJson(json);
        }
        #endregion
    }
}
