/*
 * Settings-pane flyout that collects user feedback in a UserFeedback view model and submits it
 * through FeedbackService when Submit is clicked. The constructor argument sets IsSmile. The
 * constructor creates ViewModel before InitializeComponent, so it already exists when the XAML
 * content is built. The click handler validates, sends, and reports the result either inline in
 * ErrorTextBlock or in a message dialog.
 */
using System;
using Windows.UI.Popups;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Telvelor.Extensions;
using Telvelor.Services;


namespace Telvelor.UI.Xaml.Flyouts
{
    public sealed partial class FeedbackFlyout : SettingsFlyout
    {
        public FeedbackFlyout(bool isSmile)
        {
            ViewModel = new UserFeedback
            {
                IsSmile = isSmile
            };

            this.InitializeComponent();
        }

        /// <summary>
        /// Only the constructor assigns this, so the flyout keeps one feedback object for its whole
        /// life.
        /// </summary>
        public UserFeedback ViewModel { get; private set; }

        async void OnSubmitClick(object sender, RoutedEventArgs e)
        {
            // Clears the message left by an earlier failed attempt before this one starts.
            ErrorTextBlock.Text = "";
            Exception exToShow=null;
            try
            {
                ProgressRing.IsActive = true;
                ViewModel.Validate();
                // A false result means the service did not deliver the feedback. Thrown exceptions
                // are handled by the catch below.
                var isSent = await FeedbackService.Send(ViewModel);

                if (isSent)
                    await
                        new MessageDialog(
                            "Thanks for taking some time to send me feedback. As soon as I will review your feedback, I will try to contact you if possible.",
                            "Feedback Sent").TryShowAsync();
                else
                    await
                        new MessageDialog(
                            "Somethings wents wrong. Please try again later. You can also send feedback via email at feedback@app.example",
                            "Error Sending Feedback").TryShowAsync();
            }
            catch (Exception ex)
            {
                // An exception with no inner exception has its message shown inline. An exception
                // that wraps another is kept, so the inner message can be shown in a dialog later.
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

            // The dialog is awaited only after finally has run, so the progress ring is already
            // stopped while it is on screen.
            if (exToShow != null)
            {
                await
                    new MessageDialog(
                        string.Format(
                            "Following Error occur while sending feedback.\n\t{0}\n\nYou can also send your feedback via email to feedback@app.example",
                            exToShow.Message), "Failed to Send Feedback").TryShowAsync();
            }
        }
    }
}
