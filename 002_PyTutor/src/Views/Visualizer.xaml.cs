/*
 * Displays a run of a script as execution traces through TracesPresenter, with the view model
 * loading them. While the page is shown, it listens for share requests and settings changes. It
 * removes both handlers on leaving, so repeated visits do not stack them. Sharing sends the traced
 * script as HTML titled with the session name, and feeding input re-runs the same script with that
 * input added to the earlier ones.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Windows.UI;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Controls.Primitives;
using Windows.UI.Xaml.Data;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Media.Animation;
using Windows.UI.Xaml.Navigation;
using PyTutor.Visualizer;
using PyTutor.Models;
using Windows.Foundation;
using Windows.Foundation.Collections;
using Windows.ApplicationModel.DataTransfer;
using PyTutor.Data;
using PyTutor.Text;
using PyTutor.UI.Controls;

namespace PyTutor.Views
{
    public sealed partial class VisualizerView : Page
    {
        public VisualizerViewModel ViewModel { get; private set; }
        public VisualizerView()
        {
            ViewModel = new VisualizerViewModel(this);
            this.InitializeComponent();
        }



        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            ViewModel.OnNavigatedTo(e);
            var dataTransferManager = DataTransferManager.GetForCurrentView();
            dataTransferManager.DataRequested += OnDataTransferManagerDataRequest;
            Settings.PropertyChanged += OnSettingsChanged;
        }

        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            ViewModel.OnNavigatedFrom(e);
            var dataTransferManager = DataTransferManager.GetForCurrentView();
            dataTransferManager.DataRequested -= OnDataTransferManagerDataRequest;
            Settings.PropertyChanged -= OnSettingsChanged;
        }


        void OnSettingsChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only these two setting names redraw the traces. The strings must match the names
            // Settings raises, and any other name is ignored.
            switch (e.PropertyName)
            {
                case "ShowReferanceArrows":
                case "InlineNestedObjects":
                    this.TracesPresenter.Refresh();
                    break;
                default:
                    break;
            }
        }

        void OnDataTransferManagerDataRequest(DataTransferManager sender, DataRequestedEventArgs args)
        {
            var package = args.Request.Data;
            package.Properties.ApplicationName = "Python Tutor";
            package.Properties.Title = ViewModel.SessionName;
            package.Properties.Description = "Python Source Code";

            var formatted = PythonLanguage.FormatAsHtml(this.TracesPresenter.SourceScript);
            package.SetData(Windows.ApplicationModel.DataTransfer.StandardDataFormats.Html, HtmlFormatHelper.CreateHtmlFormat(formatted + "<br />Shared from <a href='http://store.example/python-tutor'>Python Tutor</a> Store App"));

        }



        void OnInputFeeded(object sender, string input)
        {
            var traces = this.TracesPresenter.Traces;

            // Builds a new array one longer than the old inputs and puts the new input last:
            // inputs "3" and "4" plus "5" give "3", "4", "5". The old array is left untouched.
            var inputs = new string[traces.Inputs.Length + 1];
            traces.Inputs.CopyTo(inputs, 0);
            inputs[traces.Inputs.Length] = input;

            // The whole script is loaded again with all of its inputs, and the current step is
            // passed along.
            this.ViewModel.LoadTraces(traces.Script, inputs, this.TracesPresenter.CurrentStep);
        }


    }
}
