/*
 * Backs the start page. Three lazily created commands either let the user pick a .py script or a
 * .pys session with a file picker, or start empty. Each one navigates the view's frame to the
 * editor or visualizer page, passing the chosen file as the parameter. Example groups come
 * straight from the shared data source for binding, and saving and delayed loading of page state
 * are passed to the view.
 */
using System.Collections.Generic;
using System.Windows.Input;

using Windows.Storage;
using Windows.Storage.Pickers;
using Windows.UI.Xaml;

using Telvelor.UI.Commands;
using Telvelor.ApplicationModel.Navigation;

using PyTutor.Data;
using PyTutor.Views;

namespace PyTutor.Models
{
    public class IndexViewModel : Telvelor.ApplicationModel.PageViewModel<VisualizerIndexView>
    {
        // Commands
        RelayCommand _OpenScriptCommand;
        RelayCommand _OpenSessionCommand;
        RelayCommand _NewScriptCommand;

        public IndexViewModel(VisualizerIndexView page) : base(page) { }


        #region Open Script
        /// <summary>
        /// Created on first read and reused afterwards, so every binding gets the same command
        /// instance.
        /// </summary>
        public ICommand OpenScriptCommand =>
           (_OpenScriptCommand ?? (_OpenScriptCommand = new RelayCommand(Execute_OpenScriptCommand)));

        void Execute_OpenScriptCommand()
        {
            var picker = new FileOpenPicker();
            picker.SuggestedStartLocation = PickerLocationId.DocumentsLibrary;
            picker.FileTypeFilter.Add(".py");

            // The callback receives the picked file and passes it as the navigation parameter to
            // the editor page.
            picker.OpenFile(file =>
            {
                View.Frame.Navigate(typeof(EditorView), file);
            });
        }
        #endregion

        #region Open Session
        public ICommand OpenSessionCommand =>
           (_OpenSessionCommand ?? (_OpenSessionCommand = new RelayCommand(Execute_OpenSessionCommand)));

        void Execute_OpenSessionCommand()
        {
            var picker = new FileOpenPicker();
            picker.SuggestedStartLocation = PickerLocationId.DocumentsLibrary;
            picker.FileTypeFilter.Add(".pys");

            // Sessions open in the visualizer rather than the editor.
            picker.OpenFile(file =>
            {
                View.Frame.Navigate(typeof(VisualizerView), file);
            });
        }
        #endregion

        #region New Script
        public ICommand NewScriptCommand =>
            (_NewScriptCommand ?? (_NewScriptCommand = new RelayCommand(Execute_NewScriptCommand)));

        void Execute_NewScriptCommand()
        {
            // Same destination as opening a script, but with null instead of a file as the
            // navigation parameter.
            View.Frame.Navigate(typeof(EditorView), null);
        }
        #endregion

        #region Data Binding stuff
        public List<ExampleGroup> ExampleGroups => DataSource.ExampleGroups;
        #endregion

        #region Save and Delayed Load State
        protected override void OnSaveState(PageState pageState)
        {
            // Any exception from the view is swallowed, so a failure while saving state does not
            // propagate out of this override.
            try
            {
                View.OnSaveState(pageState);
            }
            catch { }
        }

        protected override void OnDelayedLoadState(PageState pageState)
        {
            // Exceptions are swallowed here too, so the page still loads if restoring state
            // throws.
            try
            {
                View.OnLoadState(pageState);
            }
            catch { }
        }
        #endregion
    }
}
