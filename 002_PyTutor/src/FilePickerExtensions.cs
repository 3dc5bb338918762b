/*
 * Wraps file picker dialogs so that a caller passes a callback, which runs with the chosen
 * StorageFile.
 */
using System;
using Windows.Storage.AccessCache;
using Windows.Storage.Pickers;
using Windows.Storage.Streams;

namespace PyTutor
{
    static class FilePickerExtensions
    {
        public static async void SaveFile(
            this FileSavePicker picker,
            Action<Windows.Storage.StorageFile> onPickAction)
        {
            var file = await picker.PickSaveFileAsync();

            // The picker yields null when the user cancels, so the callback runs only for a real
            // pick.
            if (file != null)
                onPickAction(file);
        }

        public static async void OpenFile(
            this FileOpenPicker picker,
            Action<Windows.Storage.StorageFile> onPickAction)
        {
            var file = await picker.PickSingleFileAsync();

            if (file != null)
                onPickAction(file);
        }
    }
}
