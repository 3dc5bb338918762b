/*
 * Adds three entries, for feedback, bug reports and feature requests, to the settings pane's
 * application commands. Each entry builds a fresh flyout and shows it every time it is invoked.
 */
using Windows.ApplicationModel.Resources;
using Windows.UI.ApplicationSettings;
using Windows.UI.Popups;


namespace Telvelor.UI.Xaml.Flyouts
{
    public static class ServiceIntegration
    {
        public static void RegisterFlyouts(SettingsPaneCommandsRequestedEventArgs args)
        {

            // The ids -1, -2 and -3 are distinct. Passing true sets IsSmile on the new feedback
            // view model.
            var feedbackCommand = new SettingsCommand(-1, "Feedback", s => new FeedbackFlyout(true).Show());
            args.Request.ApplicationCommands.Add(feedbackCommand);


            var reportBugCommand = new SettingsCommand(-2, "Report Bug", s => new ReportBugFlyout().Show());
            args.Request.ApplicationCommands.Add(reportBugCommand);


            var reqFeatureCommand = new SettingsCommand(-3, "Request Feature", s => new RequestFeatureFlyout().Show());
            args.Request.ApplicationCommands.Add(reqFeatureCommand);

        }
    }
}
