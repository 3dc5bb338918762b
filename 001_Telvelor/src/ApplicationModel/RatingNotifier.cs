/*
 * Shows a store rate-and-review prompt at most on every fifteenth counter value, keeping two
 * values in roaming settings: whether the user rated or declined, and how many reminders were put
 * off. Both values are stored as strings and read back through Convert. Each dialog choice
 * rewrites both through SaveSettings.
 */
using System;
using Telvelor.Extensions;
using Windows.ApplicationModel;
using Windows.Storage;
using Windows.System;
using Windows.UI.Popups;

namespace Telvelor.ApplicationModel
{
    public static class RatingNotifier
    {
        private const string Title = "Rate and Review App";
        private const string Message = "It seems like you used my application many time. Do you want to rate and review this app in store?";
        private const int MaxRetry = 3;
        private const int Interval = 15;

        /// <summary>
        /// Show rate and review app notification based on counter
        /// </summary>
        public static async void TriggerNotification(int counter)
        {
            var IsAppRated = false;
            int retryCount = 0;
            UICommandInvokedHandler reviewHandler = null;
            UICommandInvokedHandler remindLaterhandler = null;

            // Restore the current settings
            try
            {
                var settings = ApplicationData.Current.RoamingSettings;

                // Falls back to the local defaults (false, 0) when a key is missing; a stored
                // string such as "True" or "2" is parsed by Convert.
                IsAppRated = Convert.ToBoolean(settings.Values.GetOrDefault(IsRatedKey, (object)IsAppRated));
                retryCount = Convert.ToInt32(settings.Values.GetOrDefault(RatingRetryKey, (object)retryCount));
                // Writing the values back creates the keys on first run; any failure in this block
                // is swallowed, leaving the defaults, so the prompt can still appear.
                SaveSettings(IsAppRated, retryCount);
            }
            catch { }

            // Show notification
            if (!IsAppRated && retryCount < MaxRetry && counter % Interval == 0)
            {
                var diag = new MessageDialog(Message, Title);
                diag.Commands.Add(new UICommand("Review Now", reviewHandler ?? (reviewHandler = async (s) => 
                    {
                        // The rated flag is saved before the store is launched, so the prompt is
                        // suppressed even if the launch fails.
                        SaveSettings(true, 0);
                        await Launcher.LaunchUriAsync(new Uri(string.Format("ms-windows-store:REVIEW?PFN={0}", Package.Current.Id.FamilyName)));
                    })));
                diag.Commands.Add(new UICommand("Review Later", remindLaterhandler ?? (remindLaterhandler = (s) =>
                    {
                        // Each postponement adds one retry; the third (retry 2 becomes 3) also
                        // marks the app as rated, which ends further prompts.
                        SaveSettings((retryCount + 1 >= MaxRetry), retryCount + 1);
                    })));
                diag.Commands.Add(new UICommand("No", (s) =>
                {
                    // Declining sets the rated flag, so the prompt never shows again.
                    SaveSettings(true, retryCount + 1);
                }));
                // The method is async void, so callers cannot await the dialog or observe its
                // exceptions.
                await diag.TryShowAsync();
            }
        }

        private static void SaveSettings(bool rated, int retry)
        {
            var settings = ApplicationData.Current.RoamingSettings;

            settings.Values[IsRatedKey] = Convert.ToString(rated);
            settings.Values[RatingRetryKey] = Convert.ToString(retry);
        }

        private const string IsRatedKey = "RatingNotifier_IsAppRated";
        private const string RatingRetryKey = "RatingNotifier_AppRatingRetry";
    }
}
