/*
 * Lets the user resize a DragPanel by dragging this control's border. When the template is
 * applied, eight transparent rectangles are added to its LayoutGrid, one for each edge and corner,
 * and each gets a resize cursor and a ManipulationDelta handler. Their sizes follow
 * BorderThickness, both at template time and on every later change. Each drag delta adjusts
 * HostDargPanel's Left, Top, Width and Height within its min and max sizes and its parent's actual
 * size.
 */
using System;
using System.Linq;
using Windows.Foundation;
using Windows.UI;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Data;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Shapes;

using Telvelor.UI.Xaml.Media;
using Telvelor.UI.Commands;
using System.Windows.Input;
using System.Windows;

using Telvelor.Extensions;
using Windows.UI.Core;

using Telvelor.Utils;
using Telvelor.UI.Xaml;

using TValue = Windows.UI.Xaml.Thickness;

namespace Telvelor.UI.Xaml.Controls
{
    public class ResizeBorder : Control
    {
        /// <summary>
        /// These stay null until OnApplyTemplate finds LayoutGrid. HookEvents, UnhookEvents and
        /// UpdateThumbSizes each test one of them and return early while they are null.
        /// </summary>
        private FrameworkElement thumbNorth;
        private FrameworkElement thumbSouth;
        private FrameworkElement thumbWest;
        private FrameworkElement thumbEast;
        private FrameworkElement thumbWestNorth;
        private FrameworkElement thumbNorthEast;
        private FrameworkElement thumbEastSouth;
        private FrameworkElement thumbSouthWest;
        
        /// <summary>
        /// The panel being resized. It is assigned outside this class and dereferenced on every
        /// drag delta without a null check, so it must be set before any thumb is dragged.
        /// </summary>
        internal DragPanel HostDargPanel;

        #region Constructor

        public ResizeBorder()
            : base()
        {
            this.DefaultStyleKey = typeof(ResizeBorder);

            // Raises ValueChanged when BorderThickness changes, so the thumbs keep matching the
            // border after the template is applied.
            var source = new PropertyChangeEventSource<TValue>(this, "BorderThickness", BindingMode.TwoWay);
            source.ValueChanged += OnBorderThicknessChanged;
        }

        private void OnBorderThicknessChanged(object sender, PropertyChangedEventArgs<TValue> e)
        {
            UpdateThumbSizes();
        }

        #endregion

        #region Update functions

        protected override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // If the template has no Grid named LayoutGrid, no thumbs are created and the control
            // cannot resize anything.
            var grid = GetTemplateChild("LayoutGrid") as Grid;

            if (grid != null)
            {
                // A Transparent fill, unlike no fill, makes the rectangles hit-testable, so they
                // receive pointer input while staying invisible. All eight share this one brush.
                var brush = new SolidColorBrush(Colors.Transparent);

                // Corner thumbs allow translation on both axes and edge thumbs on one. Alignment
                // pins each thumb to its corner or edge of the grid, and edge thumbs stretch along
                // their edge.
                thumbWestNorth = new Rectangle { HorizontalAlignment = HorizontalAlignment.Left, VerticalAlignment = VerticalAlignment.Top, Fill = brush, ManipulationMode = ManipulationModes.TranslateX | ManipulationModes.TranslateY, Tag = "WestNorth" };
                grid.Children.Add(thumbWestNorth);

                thumbNorth = new Rectangle { HorizontalAlignment = HorizontalAlignment.Stretch, VerticalAlignment = VerticalAlignment.Top, Fill = brush, ManipulationMode = ManipulationModes.TranslateY, Tag = "North" };
                grid.Children.Add(thumbNorth);

                thumbNorthEast = new Rectangle { HorizontalAlignment = HorizontalAlignment.Right, VerticalAlignment = VerticalAlignment.Top, Fill = brush, ManipulationMode = ManipulationModes.TranslateX | ManipulationModes.TranslateY, Tag = "NorthEast" };
                grid.Children.Add(thumbNorthEast);

                thumbEast = new Rectangle { HorizontalAlignment = HorizontalAlignment.Right, VerticalAlignment = VerticalAlignment.Stretch, Fill = brush, ManipulationMode = ManipulationModes.TranslateX, Tag = "East" };
                grid.Children.Add(thumbEast);

                thumbEastSouth = new Rectangle { HorizontalAlignment = HorizontalAlignment.Right, VerticalAlignment = VerticalAlignment.Bottom, Fill = brush, ManipulationMode = ManipulationModes.TranslateX | ManipulationModes.TranslateY, Tag = "EastSouth" };
                grid.Children.Add(thumbEastSouth);

                thumbSouth = new Rectangle { HorizontalAlignment = HorizontalAlignment.Stretch, VerticalAlignment = VerticalAlignment.Bottom, Fill = brush, ManipulationMode = ManipulationModes.TranslateY, Tag = "South" };
                grid.Children.Add(thumbSouth);

                thumbSouthWest = new Rectangle { HorizontalAlignment = HorizontalAlignment.Left, VerticalAlignment = VerticalAlignment.Bottom, Fill = brush, ManipulationMode = ManipulationModes.TranslateX | ManipulationModes.TranslateY, Tag = "SouthWest" };
                grid.Children.Add(thumbSouthWest);

                thumbWest = new Rectangle { HorizontalAlignment = HorizontalAlignment.Left, VerticalAlignment = VerticalAlignment.Stretch, Fill = brush, ManipulationMode = ManipulationModes.TranslateX, Tag = "West" };
                grid.Children.Add(thumbWest);

                // Each cursor matches the axes its thumb resizes: diagonal for corners and a
                // single axis for edges.
                thumbWestNorth.SetSystemCursor(CoreCursorType.SizeNorthwestSoutheast);
                thumbNorth.SetSystemCursor(CoreCursorType.SizeNorthSouth);
                thumbNorthEast.SetSystemCursor(CoreCursorType.SizeNortheastSouthwest);
                thumbEast.SetSystemCursor(CoreCursorType.SizeWestEast);
                thumbEastSouth.SetSystemCursor(CoreCursorType.SizeNorthwestSoutheast);
                thumbSouth.SetSystemCursor(CoreCursorType.SizeNorthSouth);
                thumbSouthWest.SetSystemCursor(CoreCursorType.SizeNortheastSouthwest);
                thumbWest.SetSystemCursor(CoreCursorType.SizeWestEast);

                // Sizing is done here as well because the thickness handler only runs on a change,
                // and none may come after the template loads.
                HookEvents();
                UpdateThumbSizes();
            }
        }

        private void HookEvents()
        {
            if (thumbNorth == null) return;

            HookThumbEvents(thumbNorth);
            HookThumbEvents(thumbSouth);
            HookThumbEvents(thumbWest);
            HookThumbEvents(thumbEast);
            HookThumbEvents(thumbWestNorth);
            HookThumbEvents(thumbNorthEast);
            HookThumbEvents(thumbEastSouth);
            HookThumbEvents(thumbSouthWest);
        }

        private void HookThumbEvents(FrameworkElement thumb)
        {
            thumb.ManipulationDelta += OnThumbManipulationDelta;
        }

        private void UnhookEvents()
        {
            if (thumbNorth == null) return;
            UnhookThumbEvents(thumbNorth);
            UnhookThumbEvents(thumbSouth);
            UnhookThumbEvents(thumbWest);
            UnhookThumbEvents(thumbEast);
            UnhookThumbEvents(thumbWestNorth);
            UnhookThumbEvents(thumbNorthEast);
            UnhookThumbEvents(thumbEastSouth);
            UnhookThumbEvents(thumbSouthWest);
        }

        private void UnhookThumbEvents(FrameworkElement thumb)
        {
            thumb.ManipulationDelta -= OnThumbManipulationDelta;
        }

        /// <summary>
        /// Each corner takes the two border thicknesses that meet there. Each edge thumb takes its
        /// own side's thickness across, and is inset along its length by the corner sizes, so no
        /// two thumbs overlap. With BorderThickness 4,6,4,8, the north-west corner is 4 by 6, the
        /// north edge is 6 high with margins of 4 on the left and right, and the west edge is 4
        /// wide with margins of 6 at the top and 8 at the bottom.
        /// </summary>
        private void UpdateThumbSizes()
        {
            double borderThicknessLeft = BorderThickness.Left;
            double borderThicknessTop = BorderThickness.Top;
            double borderThicknessRight = BorderThickness.Right;
            double borderThicknessBottom = BorderThickness.Bottom;

            // BorderThickness is read first, but nothing is set until the thumbs exist.
            if (thumbWestNorth == null) return;

            thumbWestNorth.Width = borderThicknessLeft;
            thumbWestNorth.Height = borderThicknessTop;

            thumbNorth.Margin = new Thickness(borderThicknessLeft, 0, borderThicknessRight, 0);
            thumbNorth.Height = borderThicknessTop;

            thumbNorthEast.Width = borderThicknessRight;
            thumbNorthEast.Height = borderThicknessTop;

            thumbWest.Width = borderThicknessLeft;
            thumbWest.Margin = new Thickness(0, borderThicknessTop, 0, borderThicknessBottom);

            thumbEast.Width = borderThicknessRight;
            thumbEast.Margin = new Thickness(0, borderThicknessTop, 0, borderThicknessBottom);

            thumbSouthWest.Width = borderThicknessLeft;
            thumbSouthWest.Height = borderThicknessBottom;

            thumbSouth.Margin = new Thickness(borderThicknessLeft, 0, borderThicknessRight, 0);
            thumbSouth.Height = borderThicknessBottom;

            thumbEastSouth.Width = borderThicknessRight;
            thumbEastSouth.Height = borderThicknessBottom;
        }

        #endregion

        #region Event handlers

        /// <summary>
        /// Thumbs are told apart by reference to the fields. The horizontal and vertical blocks run
        /// independently, so a corner thumb changes both width and height in one delta. New sizes
        /// are computed from ActualWidth and ActualHeight.
        /// </summary>
        private void OnThumbManipulationDelta(object sender, ManipulationDeltaRoutedEventArgs e)
        {
            double deltaX = e.Delta.Translation.X;
            double deltaY = e.Delta.Translation.Y;

            // An unset MinWidth or MinHeight reads as NaN and is treated as 0.
            double minWidth = Double.IsNaN(HostDargPanel.MinWidth) ? 0 : HostDargPanel.MinWidth;
            double minHeight = Double.IsNaN(HostDargPanel.MinHeight) ? 0 : HostDargPanel.MinHeight;

            double maxWidth = HostDargPanel.MaxWidth;
            double maxHeight = HostDargPanel.MaxHeight;

            // The parent's actual size also caps the maximum. With MaxWidth left infinite and a
            // parent 800 wide, the width cannot exceed 800.
            if (HostDargPanel.ParentElement != null)
            {
                maxWidth = MathEx.Min(maxWidth, HostDargPanel.ParentElement.ActualWidth);
                maxHeight = MathEx.Min(maxHeight, HostDargPanel.ParentElement.ActualHeight);
            }

            // Dragging a west edge moves Left only by as much as the width changes, so the right
            // edge stays put and the panel stops at its limits. For example, at minWidth 100 with
            // width 100, deltaX 10 leaves both Left and the width as they are.
            if (sender == thumbWestNorth || sender == thumbWest || sender == thumbSouthWest)
            {
                double width = MathEx.Clamp(HostDargPanel.ActualWidth - deltaX, minWidth, maxWidth);
                HostDargPanel.Left += HostDargPanel.ActualWidth - width;
                HostDargPanel.Width = width;
            }
            else if (sender == thumbNorthEast || sender == thumbEast || sender == thumbEastSouth)
            {
                // East thumbs change only Width and leave Left alone, so the right edge follows
                // the pointer. For example, ActualWidth 200 with deltaX 30 and maxWidth 210 gives
                // a width of 210.
                HostDargPanel.Width = MathEx.Clamp(HostDargPanel.ActualWidth + deltaX, minWidth, maxWidth);
            }

            if (sender == thumbWestNorth || sender == thumbNorth || sender == thumbNorthEast)
            {
                // Same as the west side: Top moves only by as much as the height changes.
                double height = MathEx.Clamp(HostDargPanel.ActualHeight - deltaY, minHeight, maxHeight);
                HostDargPanel.Top += HostDargPanel.ActualHeight - height;
                HostDargPanel.Height = height;
            }
            else if (sender == thumbSouthWest || sender == thumbSouth || sender == thumbEastSouth)
            {
                // South thumbs change only Height, clamped the same way, and leave Top alone.
                HostDargPanel.Height = MathEx.Clamp(HostDargPanel.ActualHeight + deltaY, minHeight, maxHeight);
            }
        }

        #endregion
    }
}
