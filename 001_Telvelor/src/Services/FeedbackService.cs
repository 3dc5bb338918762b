/*
 * Builds a Feedback message from a UserFeedback, fills in its identity, optionally attaches a PNG
 * screenshot of the window, sends it over HTTPS and returns the service's success flag.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Telvelor.Extensions;
using Telvelor.Utils;
using Telvelor.Services.FeedbackServices;
using Windows.Storage;
using Windows.UI.Xaml;

namespace Telvelor.Services
{
    public static class FeedbackService
    {
        public static async Task<bool> Send(this UserFeedback userFeedback)
        {
            var client = new FeedbackServiceClient(FeedbackServiceClient.EndpointConfiguration.BasicHttpsBinding_IFeedbackService);

            var feedback = new Feedback()
            {
                Content = userFeedback.Feedback,
                Email = userFeedback.Email,
                IsSmile = userFeedback.IsSmile,
                Identity = new UserIdentity()
            };

            IdentityProvider.Provide(feedback.Identity);

            // A null AttachSnapshot counts as no, so a screenshot is taken only on an explicit
            // true.
            if (userFeedback.AttachSnapshot != null && userFeedback.AttachSnapshot.Value == true)
            {
                // The render is saved to a fixed temp.png in local storage, overwritten on every
                // call, and then read back as bytes.
                var file = await ApplicationData.Current.LocalFolder.CreateFileAsync("temp.png", CreationCollisionOption.ReplaceExisting);
                var bitmap = await ((FrameworkElement)Window.Current.Content).RenderAsBitmap();
                await bitmap.SaveToFile(file);

                using (var stream = await file.OpenStreamForReadAsync())
                {
                    feedback.Snapshot = new byte[stream.Length];
                    stream.ReadExactly(feedback.Snapshot, 0, (int)stream.Length);
                }
            }

            // The client is closed after the reply, and only the reply's Success flag goes back to
            // the caller.
            var result = await client.TrySendFeedbackAsync(feedback);
            await client.CloseAsync();
            return result.Success;
        }
    }
}
