namespace PyTutor.Shell
{
    using System;
    using System.Threading.Tasks;
    using Windows.ApplicationModel;
    using Windows.UI.Core;
    using Windows.UI.Xaml;
    using Windows.UI.Xaml.Controls;

    /// <summary>
    /// Hosts the Python interpreter in an off-screen WebView; output and errors come back through
    /// ScriptNotify as prefixed strings.
    /// </summary>
    public class PythonEngine
    {
        private WebView webView;
        private bool _Loaded;


        /// <summary>
        /// Initializes a new instance of the <see cref="PythonEngine" /> class.
        /// </summary>
        public PythonEngine()
        {
            this.webView = new WebView();
            this.webView.ScriptNotify += OnWebViewScriptNotify;
            // Fires on every completed navigation, not just the first, so Loaded is raised once
            // per page load.
            this.webView.NavigationCompleted += (s, e) =>
                {
                    this.OnLoaded(EventArgs.Empty);
                };
        }

        /// <summary>
        /// Loads the engine.
        /// </summary>
        /// <returns>A task that represents the required operation.</returns>
        public async Task Load()
        {
            // Guards repeat calls; the flag is set only after the dispatcher has queued the
            // navigation, so two overlapping calls can both navigate.
            if (!this._Loaded)
            {
                await this.webView.Dispatcher.RunAsync(CoreDispatcherPriority.Normal, () =>
                    {
                        // In the designer nothing is navigated, yet the engine is still marked
                        // loaded and Loaded never fires.
                        if (!DesignMode.DesignModeEnabled)
                        {
                            // The stream resolver maps this local URI onto packaged files under
                            // the Shell folder.
                            webView.NavigateToLocalStreamUri(
                                webView.BuildLocalStreamUri("PyEngine","engine.html"),
                                new ShellUriResolver());
                        }
                    });
                this._Loaded = true;
            }
        }

        /// <summary>
        /// Handles the ScriptNotify event of the webView control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="NotifyEventArgs" /> instance containing the event data.</param>
        private void OnWebViewScriptNotify(object sender, NotifyEventArgs e)
        {
            // Only messages starting with "OUT: " or "ERR: " are forwarded; anything else is
            // silently dropped. Substring(5) removes exactly that five-character prefix, so "OUT:
            // hi" yields "hi".
            if (e.Value.StartsWith("OUT: "))
            {
                this.OnOutputDataRecieved(e.Value.Substring(5));
            }
            else if (e.Value.StartsWith("ERR: "))
            {
                this.OnErrorDataRecieved(e.Value.Substring(5));
            }
        }

        /// <summary>
        /// Executes the python script.
        /// </summary>
        /// <returns>Returns a task whose result is the exception raised while dispatching or invoking the script, or null.</returns>
        public async Task<Exception> ExecuteScript(string script)
        {
            try
            {
                // The inner lambda is async void, so RunAsync completes once the script call is
                // started; the call's own outcome comes back through invoked.
                var invoked = new TaskCompletionSource<Exception>();
                await this.webView.Dispatcher.RunAsync(CoreDispatcherPriority.Low, async () =>
                {
                    try
                    {
                        await this.webView.InvokeScriptAsync("evalPy", new[] { script });
                        invoked.SetResult(null);
                    }
                    catch (Exception ex)
                    {
                        invoked.SetResult(ex);
                    }
                });
                return await invoked.Task;
            }
            catch (Exception e)
            {
                // Failures are returned rather than thrown, so callers must check the result for
                // null.
                return e;
            }
        }

        /// <summary>
        /// Occured when the python engine writes the standard error.
        /// </summary>
        public event EventHandler<DataRecievedEventArgs> ErrorDataRecieved;

        /// <summary>
        /// Called when the python engine writes to the standard error.
        /// </summary>
        /// <param name="data">The data.</param>
        private void OnErrorDataRecieved(string data)
        {
            // Copying the delegate first keeps a concurrent unsubscribe from nulling it between
            // the check and the call.
            var handler = this.ErrorDataRecieved;
            if (handler != null)
            {
                handler(this, new DataRecievedEventArgs(data));
            }
        }

        /// <summary>
        /// Occured when the python engine writes to the standard output.
        /// </summary>
        public event EventHandler<DataRecievedEventArgs> OutputDataRecieved;

        /// <summary>
        /// Called when the python engine writes to the standard output.
        /// </summary>
        /// <param name="data">The data.</param>
        private void OnOutputDataRecieved(string data)
        {
            var handler = this.OutputDataRecieved;
            if (handler != null)
            {
                handler(this, new DataRecievedEventArgs(data));
            }
        }

        /// <summary>
        /// Occured when the python engine is loaded and ready for use.
        /// </summary>
        public event EventHandler Loaded;

        /// <summary>
        /// Called when the python engine is loaded.
        /// </summary>
        /// <param name="args">The event args.</param>
        private void OnLoaded(EventArgs args)
        {
            var handler = this.Loaded;
            if (handler != null)
            {
                handler(this, args);
            }
        }
    }
}
