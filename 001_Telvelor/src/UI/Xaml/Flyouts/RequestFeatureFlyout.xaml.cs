/*
 * Settings-pane flyout for feature requests. It collects a UserFeatureRequest view model and
 * submits it through RequestService. On Submit it clears the old error, starts the progress ring,
 * validates, sends, and reports success or failure in a message dialog. An exception's message
 * goes inline, unless the exception wraps an inner one; in that case the inner message is shown in
 * a dialog after the ring stops.
 */
using System;
using Windows.UI.Popups;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Telvelor.Extensions;
using Telvelor.Services;


namespace Telvelor.UI.Xaml.Flyouts
{
    public sealed partial class RequestFeatureFlyout : SettingsFlyout
    {
        public RequestFeatureFlyout()
        {
            ViewModel = new UserFeatureRequest();
            this.InitializeComponent();
        }

        /// <summary>
        /// The setter is public. Submit reads whichever request object is assigned when the button
        /// is clicked.
        /// </summary>
        public UserFeatureRequest ViewModel { get; set; }

        async void OnSubmitClick(object sender, RoutedEventArgs e)
        {
            // Resets the inline error so a message from a previous attempt does not stay on
            // screen.
            ErrorTextBlock.Text = "";
            Exception exToShow = null;
            try
            {
                ProgressRing.IsActive = true;
                ViewModel.Validate();
                var isSent = await RequestService.Send(ViewModel);

                if (isSent)
                    await
                        new MessageDialog(
                            "We have recieved your feature request. Thanks for contacting us.",
                            "Feature Request Submitted").TryShowAsync();
                else
                    await
                        new MessageDialog(
                            "Somethings wents wrong. Please try again later. You can also send feature request via email at feedback@app.example",
                            "Error Sending Request").TryShowAsync();
            }
            catch (Exception ex)
            {
                // When an inner exception exists, its message is kept for the dialog below.
                // Otherwise the outer message is written into ErrorTextBlock.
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

            // This is deferred until after finally, so the ring has stopped before the dialog is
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
