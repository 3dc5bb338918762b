/*
 * Adds a LoadHtml extension to RichTextBlock; calling it leaves the block unchanged.
 */
using Windows.Data.Html;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Documents;
using Windows.UI.Xaml.Media;

namespace Telvelor.Extensions
{
	public static class RichTextBlockExtensions
	{
		public static void LoadHtml(this RichTextBlock block)
		{
		}
	}
}
