/*
 * Lets the user pick one trace component with radio buttons, previews it as a rendered bitmap and
 * saves that bitmap as a PNG file. A Checked event parses the button's Tag into a
 * TracePresenterComponent and hands it to ShowPreview, which fills ImagePreview. The export button
 * then works only from whatever ImagePreview currently holds, so the preview is the state shared
 * between selecting and saving.
 */
using System;
using System.Collections.Generic;
using Windows.Storage.Pickers;
using Windows.UI.Popups;
using Windows.UI.Xaml;
using Telvelor.Extensions;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Media.Imaging;
using PyTutor.UI.Controls;

namespace PyTutor.Flyouts
{
    public sealed partial class ExportFlyout : SettingsFlyout
    {
        private TracesPresenter tracesPresenter;

        /// <summary>
        /// The presenter is kept only after the XAML loads, so Checked events raised while
        /// loading render nothing.
        /// </summary>
        public ExportFlyout(TracesPresenter tracesPresenter)
        {
            this.InitializeComponent();
            this.tracesPresenter = tracesPresenter;
        }

        /// <summary>
        /// Async void, so callers cannot await it. A render failure clears the preview, so the
        /// previous component's image cannot be exported in its place, and the ring is always
        /// switched off afterwards.
        /// </summary>
        async void ShowPreview(TracePresenterComponent component)
        {
            ProgressRing.IsActive = true;
            try
            {
                var image = ImagePreview;
                image.Source = await tracesPresenter.RenderAsBitmap(component);
            }
            catch
            {
                ImagePreview.Source = null;
            }
            ProgressRing.IsActive = false;
        }

        private async void OnExportClick(object sender, RoutedEventArgs e)
        {
            // A null Source means nothing has rendered yet or the last render failed, and the user
            // gets a dialog instead of a file picker.
            if (ImagePreview.Source == null)
            {
                await new MessageDialog("Selected Export Traget is currently hidden and cannot be exported", "Invalid Selection").TryShowAsync();
                return;
            }

            var picker = new FileSavePicker
            {
                DefaultFileExtension = ".png",
                SuggestedStartLocation = PickerLocationId.DocumentsLibrary
            };
            picker.FileTypeChoices.Add("PNG Image File", new List<string> { ".png" });
            var file = await picker.PickSaveFileAsync();

            // A null file means the picker was cancelled, and nothing is written.
            if (file != null)
            {
                Exception exception = null;
                try
                {
                    // The cast assumes the preview holds the WriteableBitmap returned by
                    // RenderAsBitmap; an InvalidCastException or a save error lands in the catch
                    // and is reported by its message.
                    var render = (WriteableBitmap)ImagePreview.Source;
                    await render.SaveToFile(file);
                }
                catch (Exception ex) 
                {
                    exception = ex;
                }
                if (exception != null)
                {
                    await new MessageDialog("Following Error Occured while trying to export:\n" + exception.Message, "Export Failed").TryShowAsync();
                }
            }
        }

        private void HandleRadioButtonChecked(object sender, RoutedEventArgs e)
        {
            if (tracesPresenter == null) return;
            // Any exception here, such as a null Tag or a sender that is not a RadioButton, is
            // swallowed and the preview is left unchanged.
            try
            {
                TracePresenterComponent component;
                // The Tag text must name a TracePresenterComponent member; otherwise TryParse
                // fails and no preview is rendered.
                if (Enum.TryParse<TracePresenterComponent>(((RadioButton)sender).Tag.ToString(), out component))
                {
                    ShowPreview(component);
                }
            }
            catch
            {
            }
        }
    }
}
