/*
 * Saves bitmaps to image files and turns rendered XAML elements into editable bitmaps. Each
 * SaveToFile overload reduces its bitmap to a pixel buffer plus its size and passes them to
 * SaveImageBuffer, which encodes them as BGRA8 with premultiplied alpha. When no encoder is given,
 * SuggestEncoder picks one from the file extension. RenderAsBitmap copies a rendered element into
 * a WriteableBitmap, and Replace can then recolour it by comparing packed ToInt32 values.
 */
using System;
using System.IO;
using System.Runtime.InteropServices.WindowsRuntime;
using System.Threading.Tasks;
using Windows.Foundation;
using Windows.Graphics.Imaging;
using Windows.Storage;
using Windows.Storage.Streams;
using Windows.UI;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Media.Imaging;
using Telvelor.UI.Xaml.Media;

namespace Telvelor.Extensions
{
	public static class MediaExtensions
	{
		public static async Task SaveToFile(this WriteableBitmap bitmap, StorageFile outputFile)
		{
			await bitmap.SaveToFile(outputFile, MediaExtensions.SuggestEncoder(outputFile));
		}

		public static async Task SaveToFile(this WriteableBitmap bitmap, StorageFile outputFile, Guid encoderId)
		{
			await SaveImageBuffer(bitmap.PixelBuffer, outputFile, (uint)bitmap.PixelWidth, (uint)bitmap.PixelHeight, encoderId); 
		}

		public static async Task SaveToFile(this RenderTargetBitmap bitmap, StorageFile outputFile)
		{
			await bitmap.SaveToFile(outputFile, MediaExtensions.SuggestEncoder(outputFile));
		}

		public static async Task SaveToFile(this RenderTargetBitmap bitmap, StorageFile outputFile, Guid encoderId)
		{
			// GetPixelsAsync yields BGRA8 premultiplied bytes, the same layout SaveImageBuffer
			// declares to the encoder.
			IBuffer image = await bitmap.GetPixelsAsync();
			await SaveImageBuffer(image, outputFile, (uint)bitmap.PixelWidth, (uint)bitmap.PixelHeight, encoderId);
		}

		public static async Task SaveImageBuffer(this IBuffer buffer, StorageFile outputFile, uint width, uint height, Guid encoderId)
		{
			// Copy the pixel data
			Stream inputStream = buffer.AsStream();
			// The array takes the whole buffer, 4 bytes per pixel, so a 100×50 image copies 20,000
			// bytes.
			byte[] pixels = new byte[inputStream.Length];
			await inputStream.ReadAsync(pixels, 0, pixels.Length);

			// save to file
			using (var destinationStream = await outputFile.OpenAsync(FileAccessMode.ReadWrite))
			{
				// Create an encoder with the desired format
				var encoder = await BitmapEncoder.CreateAsync(encoderId, destinationStream);

				// Set the pixel data
				encoder.SetPixelData(
					BitmapPixelFormat.Bgra8,
					BitmapAlphaMode.Premultiplied,
					width,
					height,
					96.0, 
					96.0, 
					pixels);

				// Flush the data
				await encoder.FlushAsync();

				using (IOutputStream outputStream = destinationStream.GetOutputStreamAt(0))
				{
					await outputStream.FlushAsync();
				}
			}
		}

		public static Guid SuggestEncoder(StorageFile file)
		{
			// ToLower makes matching case-insensitive, so "PHOTO.PNG" gives PNG. Any other
			// extension, including ".jpg", ".tif" or none, falls back to JPEG.
			switch (file.FileType.ToLower())
			{
				case ".png":
					return BitmapEncoder.PngEncoderId;
				case ".bmp":
					return BitmapEncoder.BmpEncoderId;
				case ".gif":
					return BitmapEncoder.GifEncoderId;
				case ".tiff":
					return BitmapEncoder.TiffEncoderId;
				default:
					// use JPEG otherwise
					return BitmapEncoder.JpegEncoderId;
			}
		}

		public static int ToInt32(this Color color)
		{
			// Each channel is scaled by alpha as (c × (A+1)) >> 8. At A=255, R=200 stays 200. At
			// A=128 it becomes 25800 >> 8 = 100. At A=0 every channel becomes 0, so any fully
			// transparent colour packs to 0.
			int factor = color.A + 1;
			return color.A << 24 |
				(((color.R * factor) >> 8) << 16) |
				(((color.G * factor) >> 8) << 8) |
				(((color.B * factor) >> 8));
		}

		public static async Task<WriteableBitmap> ToWriteableBitmap(this RenderTargetBitmap targetBitmap)
		{
			var buffer = await targetBitmap.GetPixelsAsync();
			var bitmap = new WriteableBitmap(targetBitmap.PixelWidth, targetBitmap.PixelHeight);
			using (var pixelStream = buffer.AsStream())
			using (var bitmapStream = bitmap.PixelBuffer.AsStream())
			{
				// The seek makes the byte-for-byte copy start at the first pixel, so the
				// WriteableBitmap keeps the same BGRA layout.
				pixelStream.Seek(0, SeekOrigin.Begin);
				await pixelStream.CopyToAsync(bitmapStream);
			}
			return bitmap;
		}

		public static void Replace(this WriteableBitmap bitmap, Color oldColor, Color newColor)
		{
			// Only exact packed matches are replaced. Because every A=0 colour packs to 0,
			// Colors.Transparent matches each pixel whose value is 0.
			int oldPixel = oldColor.ToInt32();
			int newPixel = newColor.ToInt32();

			using (var context=new BitmapContext(bitmap))
			{
				int rgbaLength = context.Width*context.Height;
				for (int i = 0; i < rgbaLength; i++)
				{
					if (context.Pixels[i] == oldPixel)
						context.Pixels[i] = newPixel;
				}
			}

		}

		/// <summary>
		/// Renders the element as it is laid out, at its full size even where it is scrolled out of
		/// view.
		/// </summary>
		public static async Task<WriteableBitmap> RenderAsBitmap(this FrameworkElement element)
		{
			var targetBitmap = new RenderTargetBitmap();
			await targetBitmap.RenderAsync(element);
			return await targetBitmap.ToWriteableBitmap();
		}

		/// <summary>
		/// Like RenderAsBitmap, with the fully transparent pixels painted in the background colour.
		/// </summary>
		public static async Task<WriteableBitmap> RenderAsBitmap(this FrameworkElement element, Color background)
		{
			var bitmap = await element.RenderAsBitmap();
			bitmap.Replace(Colors.Transparent, background);
			return bitmap;
		}
	}
}
