/*
 * Settings-pane flyout for bug reports that follows the same submit flow as the feedback flyout.
 * It validates a UserBugReport view model and sends it through ReportService. It then shows a
 * success or failure dialog, shows an error message inline, or shows a wrapped inner error in a
 * dialog once the progress ring has stopped.
 */
using System;
using Windows.UI.Popups;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Telvelor.Extensions;
using Telvelor.Services;

namespace Telvelor.UI.Xaml.Flyouts
{
    public sealed partial class ReportBugFlyout : SettingsFlyout
    {
        public ReportBugFlyout()
        {
            ViewModel = new UserBugReport();
            this.InitializeComponent();
        }

        /// <summary>
        /// The setter is public, so a caller can replace the report after construction. Submit
        /// always uses whatever object is assigned at click time.
        /// </summary>
        public UserBugReport ViewModel { get; set; }

        async void OnSubmitClick(object sender, RoutedEventArgs e)
        {
            ErrorTextBlock.Text = "";
            Exception exToShow = null;
            try
            {
                ProgressRing.IsActive = true;
                ViewModel.Validate();
                var isSent = await ReportService.Send(ViewModel);

                if (isSent)
                    await
                        new MessageDialog(
                            "We have recieved your bug report. Thanks for helping us in fixing bugs.",
                            "Bug Report Sent").TryShowAsync();
                else
                    await
                        new MessageDialog(
                            "Somethings wents wrong. Please try again later. You can also send bug report via email at feedback@app.example",
                            "Error Sending Report").TryShowAsync();
            }
            catch (Exception ex)
            {
                // Only exceptions that wrap another go to a dialog, and that dialog shows the
                // inner message. Any other exception's own message appears in ErrorTextBlock.
                if (ex.InnerException == null)
                {
                    if (ErrorTextBlock != null)
                        ErrorTextBlock.Text = ex.Message;
                }
                else 
                    exToShow = ex.InnerException;
            }
            finally
            {
                ProgressRing.IsActive = false;
            }

            // This runs after the finally block, so the progress ring is off before this dialog is
            // awaited.
            if (exToShow != null)
            {
                await
                    new MessageDialog(exToShow.Message, "Failed to Send Feedback")
                        .TryShowAsync();
            }
        }
    }
}
