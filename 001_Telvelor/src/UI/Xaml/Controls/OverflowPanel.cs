/*
 * Arranges its children in one horizontal row or, when given more width than it measured, shows
 * one child at a time and slides between neighbours. ArrangeOverride picks the layout by comparing
 * the final width with the panel's DesiredSize. SelectedIndex names the shown child; its setter
 * clamps the index and refreshes both arrow flags. The move commands run a PushTransition between
 * the shown child and a neighbour, and only then change SelectedIndex, which requests a new
 * arrange.
 */
using System;
using System.Linq;
using Windows.Foundation;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Shapes;

using Telvelor.UI.Xaml.Media;
using Telvelor.UI.Commands;
using System.Windows.Input;

namespace Telvelor.UI.Xaml.Controls
{
    public class OverflowPanel : Panel
    {
        public static readonly DependencyProperty OverflowVisibilityProperty =
            DependencyProperty.Register("OverflowVisibility", typeof(Visibility), typeof(OverflowPanel), new PropertyMetadata(Visibility.Collapsed));

        public static readonly DependencyProperty LeftOverflowEnabledProperty =
            DependencyProperty.Register("LeftOverflowEnabled", typeof(bool), typeof(OverflowPanel), new PropertyMetadata(false));

        public static readonly DependencyProperty RightOverflowEnabledProperty =
            DependencyProperty.Register("RightOverflowEnabled", typeof(bool), typeof(OverflowPanel), new PropertyMetadata(false));

        public Visibility OverflowVisibility
        {
            get { return (Visibility)GetValue(OverflowVisibilityProperty); }
            set { SetValue(OverflowVisibilityProperty, value); }
        }

        public bool LeftOverflowEnabled
        {
            get { return (bool)GetValue(LeftOverflowEnabledProperty); }
            set { SetValue(LeftOverflowEnabledProperty, value); }
        }

        public bool RightOverflowEnabled
        {
            get { return (bool)GetValue(RightOverflowEnabledProperty); }
            set { SetValue(RightOverflowEnabledProperty, value); }
        }

        /// <summary>
        /// Backing store for SelectedIndex. ArrangeOverride reads it and writes it back through the
        /// setter to clamp it again.
        /// </summary>
        private int _SelectedIndex;
        public int SelectedIndex
        {
            get { return _SelectedIndex; }
            set
            {
                // Only invalidate arrange when we change the SelectedIndex.
                if (_SelectedIndex != value) InvalidateArrange();

                // With three children, -1 becomes 0 and 5 becomes 2.
                if (value < 0)
                {
                    _SelectedIndex = 0;
                }
                else if (value >= Children.Count)
                {
                    _SelectedIndex = Children.Count - 1;
                }
                else
                {
                    _SelectedIndex = value;
                }

                // With three children, index 0 gives left false and right true, and index 2 gives
                // the reverse.
                LeftOverflowEnabled = _SelectedIndex > 0;
                RightOverflowEnabled = _SelectedIndex < Children.Count - 1;
            }
        }

        #region Commands

        private RelayCommand _MoveLeftCommand;
        private RelayCommand _MoveRightCommand;

        /// <summary>
        /// Awaits the backward transition from the shown child to the previous one before
        /// decrementing, so the arrange the setter requests comes after the animation.
        /// </summary>
        private async void SlideLeft()
        {
            await pushTransition.TransitionBackward(Children[SelectedIndex], Children[SelectedIndex - 1]);
            SelectedIndex--;
        }

        private async void SlideRight()
        {
            await pushTransition.TransitionForward(Children[SelectedIndex], Children[SelectedIndex + 1]);
            SelectedIndex++;
        }

        public ICommand MoveLeftCommand
        {
            get
            {
                // The command is created on first read, and that same instance is returned on
                // every later read.
                if (_MoveLeftCommand == null)
                {
                    _MoveLeftCommand = new RelayCommand(Execute_MoveLeftCommand);
                }
                return _MoveLeftCommand;
            }
        }

        private void Execute_MoveLeftCommand()
        {
            SlideLeft();
        }

        public ICommand MoveRightCommand
        {
            get
            {
                if (_MoveRightCommand == null)
                {
                    _MoveRightCommand = new RelayCommand(Execute_MoveRightCommand);
                }
                return _MoveRightCommand;
            }
        }

        private void Execute_MoveRightCommand()
        {
            SlideRight();
        }

        #endregion

        #region Layout

        /// <summary>
        /// Each child is measured with the full available size. The result takes the tallest
        /// child's height and the sum of all widths, so children of 50x20, 60x30 and 70x10 give
        /// 180x30.
        /// </summary>
        protected override Size MeasureOverride(Size availableSize)
        {
            var size = new Size();
            
            foreach (FrameworkElement child in Children)
            {
                child.Measure(availableSize);

                if (child.DesiredSize.Height > size.Height)
                    size.Height = child.DesiredSize.Height;
                size.Width += child.DesiredSize.Width;
            }

            return size;
        }

        /// <summary>
        /// Shared by SlideLeft and SlideRight to animate between the shown child and its neighbour.
        /// </summary>
        private PushTransition pushTransition = new PushTransition();

        protected override Size ArrangeOverride(Size finalSize)
        {
            double x = 0;

            if(finalSize.Width > base.DesiredSize.Width)
            {
                // Clamps again, since children may have been added or removed after the index was
                // stored. The setter also refreshes both arrows, which the row layout turned off.
                SelectedIndex = _SelectedIndex;

                if (Children.Count > 0)
                {
                    // x starts at minus the total width of the children before the selected one,
                    // so they end flush against the left edge and out of view. For widths 50, 60
                    // and 70 with SelectedIndex 2, x starts at -110, child 0 goes at -110 and
                    // child 1 at -50.
                    for (int i = 0; i < SelectedIndex; i++)
                    {
                        x -= Children[i].DesiredSize.Width;
                    }

                    for (int i = 0; i < SelectedIndex; i++)
                    {
                        var child = Children[i];
                        child.Arrange(new Rect(x, 0, child.DesiredSize.Width, finalSize.Height));
                        x += child.DesiredSize.Width;
                    }

                    // The selected child sits at 0 and gets the panel's DesiredSize width rather
                    // than its own. Later children start just past that width, to the right.
                    Children[SelectedIndex].Arrange(new Rect(0, 0, base.DesiredSize.Width, finalSize.Height));
                    x = base.DesiredSize.Width;

                    for (int i = SelectedIndex + 1; i < Children.Count; i++)
                    {
                        var child = Children[i];
                        child.Arrange(new Rect(x, 0, child.DesiredSize.Width, finalSize.Height));
                        x += child.DesiredSize.Width;
                    }
                }

                RightOverflowEnabled = _SelectedIndex < Children.Count - 1;
                OverflowVisibility = Visibility.Visible;

                return finalSize;
            }
            else
            {
                // In the row layout, overflow is hidden and both arrows are off. The returned
                // width is the sum of the child widths, not finalSize.Width.
                OverflowVisibility = Visibility.Collapsed;
                LeftOverflowEnabled = false;
                RightOverflowEnabled = false;


                foreach (var child in Children)
                {
                    child.Arrange(new Rect(x, 0, child.DesiredSize.Width, finalSize.Height));
                    x += child.DesiredSize.Width;
                }

                return new Size(x, finalSize.Height);
            }


        }

        #endregion
    }
}
