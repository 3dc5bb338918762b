using System;
using System.Runtime.InteropServices.WindowsRuntime;
using Windows.UI.Xaml.Media.Imaging;

namespace Telvelor.UI.Xaml.Media
{
    /// <summary>
    /// Gives a WriteableBitmap's pixels as one premultiplied ARGB int each (the Bgra8 bytes read
    /// little-endian), row by row. Changes to Pixels go back to the bitmap on Dispose.
    /// </summary>
    public sealed class BitmapContext : IDisposable
    {
        private readonly WriteableBitmap _Bitmap;

        public BitmapContext(WriteableBitmap bitmap)
        {
            _Bitmap = bitmap;
            Width = bitmap.PixelWidth;
            Height = bitmap.PixelHeight;
            Pixels = new int[Width * Height];
            var bytes = bitmap.PixelBuffer.ToArray();
            Buffer.BlockCopy(bytes, 0, Pixels, 0, bytes.Length);
        }

        public int Width { get; private set; }
        public int Height { get; private set; }
        public int[] Pixels { get; private set; }

        public void Dispose()
        {
            var bytes = new byte[Pixels.Length * 4];
            Buffer.BlockCopy(Pixels, 0, bytes, 0, bytes.Length);
            bytes.CopyTo(_Bitmap.PixelBuffer);
            _Bitmap.Invalidate();
        }
    }
}
