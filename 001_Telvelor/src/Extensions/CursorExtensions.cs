using Windows.UI.Core;
using Windows.UI.Xaml;

namespace Telvelor.Extensions
{
    public static class CursorExtensions
    {
        /// <summary>
        /// Shows the system cursor of the given type while the pointer is over the element, and
        /// the window's previous cursor again once it leaves.
        /// </summary>
        public static void SetSystemCursor(this FrameworkElement element, CoreCursorType cursorType)
        {
            var cursor = new CoreCursor(cursorType, 0);
            CoreCursor previousCursor = null;
            element.PointerEntered += (s, e) =>
            {
                var window = Window.Current.CoreWindow;
                previousCursor = window.PointerCursor;
                window.PointerCursor = cursor;
            };
            element.PointerExited += (s, e) =>
            {
                if (previousCursor != null)
                    Window.Current.CoreWindow.PointerCursor = previousCursor;
            };
        }
    }
}
