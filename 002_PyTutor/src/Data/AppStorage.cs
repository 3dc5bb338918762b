/*
 * Wraps the app's file access. Sessions are written to the local folder under generated names and
 * read back by name as streams. Read-only data files shipped with the package are read as text.
 * The name SaveSession returns is the one GetFileStream expects.
 */
using Telvelor.ApplicationModel;
using System;
using System.IO;
using Windows.Storage;

namespace PyTutor.Data
{
    public static class AppStorage
    {
        private readonly static StorageFolder storageFolder = ApplicationData.Current.LocalFolder;

        public async static System.Threading.Tasks.Task<string> SaveSession(Session session)
        {
            // ToBinary packs the time's ticks and kind into one 64-bit value, and its decimal
            // string becomes the file name. With ReplaceExisting, a save that produces the same
            // value overwrites the earlier file.
            var timestamp = DateTime.Now.ToBinary().ToString();

            using (var fileStream = await storageFolder.OpenStreamForWriteAsync(
                timestamp,
                CreationCollisionOption.ReplaceExisting))
            {
                session.SaveToStream(fileStream);

                return timestamp;
            }
        }

        public async static System.Threading.Tasks.Task<Stream> GetFileStream(string fileName)
        {
            return await storageFolder.OpenStreamForReadAsync(fileName);
        }

        public async static System.Threading.Tasks.Task<string> GetDataFileContent(string fileName)
        {
            // The ms-appx scheme points into the installed package's Data folder, not the writable
            // local folder used above.
            var dataFile = await StorageFile.GetFileFromApplicationUriAsync(new Uri($"ms-appx:///Data/{fileName}"));

            return await FileIO.ReadTextAsync(dataFile);
        }
    }
}
