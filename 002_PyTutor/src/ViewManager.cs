/*
 * Opens and tracks the app's Python shell and tutor views. AppLaunched is the entry point. On
 * first activation it hooks the settings pane and puts the chosen frame into the main window.
 * Later activations create a secondary view, or reuse the cached one, and switch to it. Each
 * view's ViewLifetimeControl is cached in a static field until its Released event clears it. The
 * commands at the end let bindings start the same launches.
 */
using System;
using System.Runtime.InteropServices.WindowsRuntime;
using System.Threading.Tasks;
using System.Windows.Input;
using Windows.ApplicationModel;
using Windows.ApplicationModel.Activation;
using Windows.ApplicationModel.Core;
using Windows.Foundation;
using Windows.Foundation.Metadata;
using Windows.UI;
using Windows.UI.ApplicationSettings;
using Windows.UI.Core;
using Windows.UI.Notifications;
using Windows.UI.Popups;
using Windows.UI.ViewManagement;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Media.Animation;

using Telvelor.ApplicationModel;
using Telvelor.UI.Commands;

using PyTutor.Flyouts;
using PyTutor.Shell;
using Telvelor.UI.Xaml.Flyouts;
using Windows.System;

namespace PyTutor
{
    static class ViewManager
    {
        #region View management
        /// <summary>
        /// Null means no live view of that kind. These fields are set only by CreateView and
        /// cleared only by the Released handlers.
        /// </summary>
        static ViewLifetimeControl _ShellView = null;
        static ViewLifetimeControl _TutorView = null;
        public static async Task LaunchView(PyTutorView view)
        {
            ViewLifetimeControl newView = null;
            switch(view)
            {
                case PyTutorView.Shell:
                    newView = await CreateShellView();
                    // UseMore asks the system to give the switched-to view more of the screen.
                    await newView.Switch(ViewSizePreference.UseMore);
                    break;
                case PyTutorView.Tutor:
                    newView = await CreateTutorView();
                    await newView.Switch(ViewSizePreference.UseMore);
                    break;
            }
        }

        static void CreateShellFrame()
        {
            ShellFrame frame = new ShellFrame();
            Window.Current.Content = frame;
        }

        static void CreateTutorFrame()
        {
            TutorFrame frame = new TutorFrame();
            Window.Current.Content = frame;
        }
        /// <summary>
        /// Must run on the dispatcher of the view being built, because Window.Current and
        /// CreateForCurrentView both refer to that view. The early return keeps an existing control
        /// instead of replacing it.
        /// </summary>
        static void CreateView(PyTutorView view)
        {
            switch(view)
            {
                case PyTutorView.Shell:
                    if(_ShellView != null)
                        return;
                    CreateShellFrame();
                    // The frame goes in first, so the control wraps a window that already has
                    // content. Only the shell view is given a title.
                    _ShellView = ViewLifetimeControl.CreateForCurrentView();
                    _ShellView.Title = ShellWindowTitle;
                    _ShellView.Released += OnShellViewReleased;
                    break;
                case PyTutorView.Tutor:
                    if(_TutorView != null)
                        return;
                    CreateTutorFrame();
                    _TutorView = ViewLifetimeControl.CreateForCurrentView();
                    _TutorView.Released += OnTutorViewReleased;
                    break;
            }
        }
        static async Task CreateNewView(PyTutorView view)
        {
            // Awaiting RunAsync means CreateView has finished, and the static field is filled,
            // before the caller reads it.
            await CoreApplication.CreateNewView().Dispatcher.RunAsync(Windows.UI.Core.CoreDispatcherPriority.Normal, () => CreateView(view));
        }
        public static async Task<ViewLifetimeControl> CreateShellView()
        {
            // Reuses a live view. A new CoreApplication view is made only when none is cached.
            if(_ShellView == null)
                await CreateNewView(PyTutorView.Shell);
            return _ShellView;
        }
        static void OnShellViewReleased(object sender, EventArgs e)
        {
            // Detaches before clearing, so the next CreateShellView builds and subscribes to a
            // fresh view.
            _ShellView.Released -= OnShellViewReleased;
            _ShellView = null;
        }
        public static async Task<ViewLifetimeControl> CreateTutorView()
        {
            if(_TutorView == null)
                await CreateNewView(PyTutorView.Tutor);
            return _TutorView;
        }
        static void OnTutorViewReleased(object sender, EventArgs e)
        {
            _TutorView.Released -= OnTutorViewReleased;
            _TutorView = null;
        }
        #endregion

        #region Config of Settings and Launching
        public const string ShellArgument = "-shell";
        const string ShellWindowTitle = "Python Shell";
        public static async void AppLaunched(LaunchActivatedEventArgs e)
        {
            DispatchedHandler handler = null;
            // Null content means the main window has not been filled yet. Its frame is built in
            // place rather than in a new view, and the settings handler is attached only on this
            // path.
            if(Window.Current.Content == null)
            {
                SettingsPane.GetForCurrentView().CommandsRequested += OnCommandsRequested;
                // The comparison ignores case through ToLower, so "-Shell" also opens the shell.
                if(e.Arguments.ToLower() == ShellArgument)
                {
                    CreateView(PyTutorView.Shell);
                }
                else
                {
                    CreateView(PyTutorView.Tutor);
                    ((TutorFrame)Window.Current.Content).ParseArguments(e.Arguments);
                }
            }
            else if(e.Arguments.ToLower() == ShellArgument)
            {
                await LaunchView(PyTutorView.Shell);
            }
            else
            {
                await LaunchView(PyTutorView.Tutor);
                // ParseArguments runs on the tutor view's dispatcher, so Window.Current there is
                // the tutor window and not the main one.
                await ViewManager._TutorView.Dispatcher.RunAsync(Windows.UI.Core.CoreDispatcherPriority.Normal, (handler ?? (handler = delegate { ((TutorFrame)Window.Current.Content).ParseArguments(e.Arguments); })));
            }
            // Activation is on the main window in every branch.
            Window.Current.Activate();
        }

        static void OnCommandsRequested(Windows.UI.ApplicationSettings.SettingsPane sender, Windows.UI.ApplicationSettings.SettingsPaneCommandsRequestedEventArgs args)
        {
            // Commands are added in order: About, Options, then whatever ServiceIntegration
            // registers, then the privacy page.
            args.Request.ApplicationCommands.Add(new SettingsCommand(1, "About", (s) => { new AboutFlyout().Show(); }));
            args.Request.ApplicationCommands.Add(new SettingsCommand(2, "Options", (s) => { new OptionsFlyout().Show(); }));
            ServiceIntegration.RegisterFlyouts(args);
            args.Request.ApplicationCommands.Add(new SettingsCommand(6, "Privacy Policy", async (s) => { await Launcher.LaunchUriAsync(new Uri(@"http://author.example/privacy-policy/")); }));
        }
        #endregion

        #region Commands
        static RelayCommand _OpenShellCommand;
        /// <summary>
        /// Created on first read; every later read returns the same instance.
        /// </summary>
        public static ICommand OpenShellCommand
        {
            get
            {
                if(_OpenShellCommand == null)
                {
                    _OpenShellCommand = new RelayCommand(Execute_OpenShellCommand);
                }
                return _OpenShellCommand;
            }
        }

        static void Execute_OpenShellCommand()
        {
            // The returned task is not awaited, so Execute returns before the view is shown.
            LaunchView(PyTutorView.Shell);
        }
        static RelayCommand _OpenTutorCommand;
        public static ICommand OpenTutorCommand
        {
            get
            {
                if(_OpenTutorCommand == null)
                {
                    _OpenTutorCommand = new RelayCommand(Execute_OpenTutorCommand);
                }
                return _OpenTutorCommand;
            }
        }
        static void Execute_OpenTutorCommand()
        {
            LaunchView(PyTutorView.Tutor);
        }
        #endregion
    }
}
