using System;
using Windows.Foundation;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;

namespace Telvelor.UI.Xaml.Controls
{
    /// <summary>
    /// Container for DragPanels: each one is placed at its Left and Top, other children at the
    /// origin. It asks for the size that reaches the far edge of every shown child, so a
    /// ScrollViewer around it can scroll to panels moved beyond its view.
    /// </summary>
    public class DragPanelHost : Panel
    {
        protected override Size MeasureOverride(Size availableSize)
        {
            var size = new Size();
            var infinite = new Size(double.PositiveInfinity, double.PositiveInfinity);

            foreach (UIElement child in Children)
            {
                // Children keep their own size wherever they are placed.
                child.Measure(infinite);
                if (child.Visibility == Visibility.Collapsed)
                    continue;

                var position = GetPosition(child);
                size.Width = Math.Max(size.Width, position.X + child.DesiredSize.Width);
                size.Height = Math.Max(size.Height, position.Y + child.DesiredSize.Height);
            }

            return size;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            foreach (UIElement child in Children)
            {
                child.Arrange(new Rect(GetPosition(child), child.DesiredSize));
            }

            return finalSize;
        }

        private static Point GetPosition(UIElement child)
        {
            var panel = child as DragPanel;
            return panel == null ? new Point() : new Point(panel.Left, panel.Top);
        }
    }
}
