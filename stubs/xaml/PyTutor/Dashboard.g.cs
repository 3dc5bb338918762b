// Stands in for the code the UWP XAML compiler generates for
// 002_PyTutor/src/Views/Dashboard.xaml (the compiler is absent off Windows).
using System;
using Telvelor.Extensions;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;

namespace PyTutor.Views
{
    partial class Dashboard
    {
        private HubSection SessionSection;
        private HubSection ScriptsSection;
        private HubSection ExampleSection;

        private bool _contentLoaded;

        public void InitializeComponent()
        {
            if (_contentLoaded)
                return;
            _contentLoaded = true;

            Application.LoadComponent(this, new Uri("ms-appx:///Views/Dashboard.xaml"));

            SessionSection = (HubSection)FindName("SessionSection");
            ScriptsSection = (HubSection)FindName("ScriptsSection");
            ExampleSection = (HubSection)FindName("ExampleSection");

            SessionSection.Loaded += (s, e) => ConnectItemClick(SessionSection, HandleRecentSessionClick);
            ScriptsSection.Loaded += (s, e) => ConnectItemClick(ScriptsSection, HandleRecentScriptClick);
            ExampleSection.Loaded += (s, e) => ConnectItemClick(ExampleSection, HandleRecentExampleClick);
        }

        /// <summary>
        /// A DataTemplate's elements have their own name scope, so the ListView a section builds
        /// from its template is looked up in the visual tree once the section has loaded.
        /// </summary>
        private static void ConnectItemClick(HubSection section, ItemClickEventHandler handler)
        {
            var list = section.GetFirstDescendant<ListView>();
            if (list == null)
                return;
            // Loaded comes again each time the page returns; the handler is attached only once.
            list.ItemClick -= handler;
            list.ItemClick += handler;
        }
    }
}
