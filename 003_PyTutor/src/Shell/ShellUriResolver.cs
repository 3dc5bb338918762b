/*
 * Serves local-stream web view requests from packaged files: the URI's absolute path is mapped
 * under PyTutor.Core/Shell, and the file is opened for reading with a stream positioned at its
 * start.
 */
namespace PyTutor.Shell
{
    using System;
    using System.IO;
    using System.Threading.Tasks;
    using Windows.Foundation;
    using Windows.Storage;
    using Windows.Storage.Streams;
    using Windows.Web;

    internal class ShellUriResolver : IUriToStreamResolver
    {
        public IAsyncOperation<IInputStream> UriToStreamAsync(Uri uri)
        {
            if (uri == null)
            {
                throw new Exception();
            }
            string path = uri.AbsolutePath;
            return this.GetContent(path).AsAsyncOperation();
        }

        private async Task<IInputStream> GetContent(string path)
        {
            try
            {
                var uri = new Uri("ms-appx:///PyTutor.Core/Shell/" + path.TrimStart('/'));
                var file = await StorageFile.GetFileFromApplicationUriAsync(uri);
                var fileStream = await file.OpenAsync(FileAccessMode.Read);
                return fileStream.GetInputStreamAt(0);
            }
            catch (Exception)
            {
                throw new FileNotFoundException("File Not Found");
            }
        }
    }
}
