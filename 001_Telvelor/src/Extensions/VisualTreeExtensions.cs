using System.Collections.Generic;
using Windows.Foundation;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Media;

namespace Telvelor.Extensions
{
    public static class VisualTreeExtensions
    {
        /// <summary>
        /// The nearest descendant of type T in the visual tree, searched level by level; null when
        /// there is none.
        /// </summary>
        public static T GetFirstDescendant<T>(this DependencyObject element) where T : DependencyObject
        {
            var pending = new Queue<DependencyObject>();
            pending.Enqueue(element);
            while (pending.Count > 0)
            {
                var parent = pending.Dequeue();
                int count = VisualTreeHelper.GetChildrenCount(parent);
                for (int i = 0; i < count; i++)
                {
                    var child = VisualTreeHelper.GetChild(parent, i);
                    if (child is T)
                        return (T)child;
                    pending.Enqueue(child);
                }
            }
            return null;
        }

        /// <summary>
        /// The visual child at index as a T; null when the element is null (such as a container not
        /// generated yet), has no such child, or the child is not a T.
        /// </summary>
        public static T GetChild<T>(this DependencyObject element, int index) where T : DependencyObject
        {
            if (element == null || index >= VisualTreeHelper.GetChildrenCount(element))
                return null;
            return VisualTreeHelper.GetChild(element, index) as T;
        }

        /// <summary>
        /// Where the point (x, y) of child lies in ancestor's coordinates.
        /// </summary>
        public static Point GetChildPosition(this UIElement ancestor, UIElement child, double x, double y)
        {
            return child.GetPosition(new Point(x, y), ancestor);
        }

        /// <summary>
        /// Where point, given in element's coordinates, lies in relativeTo's coordinates.
        /// </summary>
        public static Point GetPosition(this UIElement element, Point point, UIElement relativeTo)
        {
            return element.TransformToVisual(relativeTo).TransformPoint(point);
        }
    }
}
