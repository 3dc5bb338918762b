/*
 * Keeps app-wide usage counters in static properties and carries them across runs through roaming
 * settings. AppLaunched loads the stored values before counting the launch, and AppSuspended
 * writes all four back. The other handlers only change memory, so their increments reach storage
 * at the next AppSuspended. VisualizerLaunched also passes the new visualizer count to
 * RatingNotifier.
 */
using Telvelor.ApplicationModel;
using Telvelor.Extensions;
using Windows.Storage;

namespace PyTutor
{
    public static class AppMonitor
    {
        #region observation
        public static int LaunchedCount { get; set; }
        public static int UsedVisualizerCount { get; set; }
        public static int SyntaxErrorCount { get; set; }
        public static int ConnectivityErrorCount { get; set; }
        #endregion

        #region event handlers
        public static void AppSuspended()
        {
            Save();
        }

        public static void AppLaunched()
        {
            Load();

            // Load runs first so the increment lands on the stored total; the other order would
            // let Load overwrite the new launch with the old value.
            LaunchedCount++;
        }

        public static void VisualizerLaunched()
        {
            UsedVisualizerCount++;

            // The count is passed after incrementing, so the first use of the visualizer passes 1.
            RatingNotifier.TriggerNotification(UsedVisualizerCount);
        }

        public static void SyntaxError()
        {
            SyntaxErrorCount++;
        }

        public static void ConnectivityError()
        {
            ConnectivityErrorCount++;
        }
        #endregion

        #region persistence
        private static void Save()
        {
            var settings = ApplicationData.Current.RoamingSettings;

            // Load reads back these exact keys, so renaming one here without renaming it there
            // drops that counter's history.
            settings.Values.AddOrUpdate(
                "AppMonitor_LaunchedCount",
                LaunchedCount);
            settings.Values.AddOrUpdate(
                "AppMonitor_UsedVisualizerCount",
                UsedVisualizerCount);
            settings.Values.AddOrUpdate(
                "AppMonitor_SyntaxErrorCount",
                SyntaxErrorCount);
            settings.Values.AddOrUpdate(
                "AppMonitor_ConnectivityErrorCount",
                ConnectivityErrorCount);
        }

        private static void Load()
        {
            var settings = ApplicationData.Current.RoamingSettings;

            // The current in-memory value is passed as the fallback for a key not yet stored, so
            // on a first run the counter keeps 0.
            LaunchedCount = (int)settings.Values.GetOrDefault(
                "AppMonitor_LaunchedCount",
                LaunchedCount);
            UsedVisualizerCount = (int)settings.Values.GetOrDefault(
                "AppMonitor_UsedVisualizerCount",
                UsedVisualizerCount);
            SyntaxErrorCount = (int)settings.Values.GetOrDefault(
                "AppMonitor_SyntaxErrorCount",
                SyntaxErrorCount);
            ConnectivityErrorCount = (int)settings.Values.GetOrDefault(
                "AppMonitor_ConnectivityErrorCount",
                ConnectivityErrorCount);
        }
        #endregion
    }
}
