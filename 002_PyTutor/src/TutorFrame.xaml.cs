/*
 * Runs the tutor's main frame. On start it loads example data and restores settings before base
 * initialization, then shows the visualizer index. OnParseArguments reads an argument string as a
 * session file from app storage, and HandleArguments opens the visualizer with the argument object
 * it receives. Ribbon buttons switch pages, open the shell, or show flyouts. The ribbon search
 * suggests examples whose titles contain the query and opens the chosen one in the visualizer.
 */
using Telvelor.ApplicationModel.Search;
using Telvelor.Extensions;
using Telvelor.UI.Xaml;
using Telvelor.UI.Xaml.Controls;
using PyTutor.Data;
using PyTutor.Flyouts;
using PyTutor.Views;
using System;
using System.Threading.Tasks;
using Windows.System;
using Windows.UI.Popups;
using Windows.UI.Xaml;

namespace PyTutor
{
    public sealed partial class TutorFrame : ViewFrame
    {
        public TutorFrame()
        {
            this.InitializeComponent();
        }

        protected async override Task OnInitializing()
        {
            // Examples and settings are ready before the base initialization runs, which precedes
            // LoadMainPage.
            await DataSource.LoadData();
            Settings.Restore();
            await base.OnInitializing();
            return;
        }

        protected override void LoadMainPage()
        {
            base.Navigate(typeof(VisualizerIndexView));
        }

        protected override void HandleArguments(object args)
        {
            this.Navigate(typeof(VisualizerView), args);
        }

        protected async override Task<object> OnParseArguments(string args)
        {
            // Only a missing file produces a dialog; any other failure, such as a stream that
            // cannot be read as a session, returns null silently.
            bool throwException = false;
            try
            {
                var stream = await AppStorage.GetFileStream(args);
                return Session.ReadFromStream(stream);
            }
            catch (System.IO.FileNotFoundException)
            {
                // For example, an argument naming a session file deleted from storage ends here,
                // shows the dialog, and returns null.
                throwException = true;
            }
            catch
            {
                // SUPPRESSED
            }

            if (throwException)
            {
                await new MessageDialog("Oophs! Specific Session file to resume this sesssion is deleted from storage", "Can't Resume Session").TryShowAsync();
            }

            return null;
        }

        private void OnVisualizerClick(object sender, RoutedEventArgs e)
        {
            this.LoadPage(typeof(VisualizerIndexView));
        }

        private void OnInterpretorClick(object sender, RoutedEventArgs e)
        {
            ViewManager.OpenShellCommand.Execute(null);
        }

        private void OnHistoryClick(object sender, RoutedEventArgs e)
        {
            this.LoadPage(typeof(Dashboard));
        }

        protected override void OnSearchSuggestionsRequested(AppRibbon sender, SearchSuggestionRequestEventArgs args)
        {
            // Both sides are lower-cased, so the query "Loop" matches a title like "For Loops";
            // every example in every group is checked, in group order.
            var query = args.QueryText.ToLower();
            foreach (var grp in DataSource.ExampleGroups)
            {
                foreach (var exm in grp.Examples)
                {
                    if (exm.Title.ToLower().Contains(query))
                    {
                        // The Example itself is stored as UniqueId so OnSearchSuggestionChosen can
                        // cast it back.
                        args.Request.AppendSuggestion(new SearchSuggestion()
                        {
                            Text = exm.Title,
                            UniqueId = exm,
                        });
                    }
                }
            }
        }

        protected override void OnSearchSuggestionChosen(AppRibbon sender, SearchSuggestionChosenEventArgs args)
        {
            try
            {
                // A suggestion whose UniqueId is not an Example fails this cast; the exception is
                // swallowed and nothing is opened.
                Example example = (Example)args.Suggestion.UniqueId;
                this.Navigate(typeof(VisualizerView), example);
            }
            catch
            {
                // SUPPRESS
            }
        }

        private void OnPrivacyPolicyClick(object sender, RoutedEventArgs e)
        {
            Launcher.LaunchUriAsync(new Uri("http://tutor-site.example/privacy-policy/"));
        }

        private void OnOptionsClick(object sender, RoutedEventArgs e)
        {
            new OptionsFlyout().Show();
        }

        private void OnAboutClick(object sender, RoutedEventArgs e)
        {
            new AboutFlyout().Show();
        }
    }
}
