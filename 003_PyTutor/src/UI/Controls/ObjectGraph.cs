/*
 * A templated control that shows an execution trace's stack frames and heap objects and draws
 * curved arrows from stack variables to the heap objects they reference. Assigning Trace, or
 * loading the control, copies the trace's stack and its two heap collections into the control's
 * own properties and subscribes to the trace's Updating and Updated events. Updating records the
 * scroll offsets, and Updated tells both presenters that their items changed. The stack
 * presenter's ItemsUpdated event then calls RefreshConnectors, which rebuilds the shared
 * Connectors collection that OnApplyTemplate placed inside the PART_Path geometry.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using PyTutor.Visualizer.ObjectModel;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Shapes;
using System.Threading.Tasks;
using Windows.Foundation;
using Telvelor.Extensions;

namespace PyTutor.UI.Controls
{
    /// <summary>
    /// Expects a template with PART_Heap, PART_Stack, PART_ScrollViewer and PART_Path. The scroll
    /// viewer's Content is the element that all arrow coordinates are measured against.
    /// </summary>
    public class ObjectGraph : Control
    {
        public static readonly DependencyProperty PrimaryHeapProperty = DependencyProperty.Register(nameof(PrimaryHeap), typeof(ObservableCollection<ObservableHeapObject>), typeof(ObjectGraph), new PropertyMetadata(null));
        public static readonly DependencyProperty SecondaryHeapProperty = DependencyProperty.Register(nameof(SecondaryHeap), typeof(ObservableCollection<ObservableHeapObject>), typeof(ObjectGraph), new PropertyMetadata(null));
        public static readonly DependencyProperty StackProperty = DependencyProperty.Register(nameof(Stack), typeof(ObservableStack), typeof(ObjectGraph), new PropertyMetadata(null));
        /// <summary>
        /// Trace is the only property with a change callback; Stack, PrimaryHeap and SecondaryHeap
        /// are filled from it.
        /// </summary>
        public static readonly DependencyProperty TraceProperty = DependencyProperty.Register(nameof(Trace), typeof(ObservableTrace), typeof(ObjectGraph), new PropertyMetadata(null, OnTracePropertyChanged));
        public static readonly DependencyProperty ConnectorsProperty = DependencyProperty.Register(nameof(Connectors), typeof(PathFigureCollection), typeof(ObjectGraph), new PropertyMetadata(null));

        public ObjectGraph()
        {
            // Created once and handed to the PART_Path geometry, so it is cleared and refilled,
            // never replaced.
            Connectors = new PathFigureCollection();
            this.DefaultStyleKey = typeof(ObjectGraph);
            this.Loaded += OnLoaded;
            this.Unloaded += OnUnloaded;
        }

        private HeapPresenter heapPresenter;

        private StackPresenter stackPresenter;

        private double vOffset;
        private double hOffset;

        private ScrollViewer scrollViewer;
        private UIElement itemContainer;

        /// <summary>
        /// Restores what OnUnloaded removed: the event handlers and the three collections taken
        /// from the current Trace.
        /// </summary>
        void OnLoaded(object sender, RoutedEventArgs e)
        {
            if (Trace != null)
            {
                Trace.Updating += OnTraceUpdating;
                Trace.Updated += OnTraceUpdated;
                Stack = Trace.Stack;
                PrimaryHeap = Trace.Heap.PrimaryObjects;
                SecondaryHeap = Trace.Heap.SecondaryObjects;
            }
        }

        /// <summary>
        /// Clearing the collections leaves the bound presenters empty while the control is out of
        /// the visual tree.
        /// </summary>
        void OnUnloaded(object sender, RoutedEventArgs e)
        {
            if (Trace != null)
            {
                Trace.Updating -= OnTraceUpdating;
                Trace.Updated -= OnTraceUpdated;
            }
            Stack = null;
            PrimaryHeap = null;
            SecondaryHeap = null;
        }
        public ObservableCollection<ObservableHeapObject> PrimaryHeap
        {
            get { return (ObservableCollection<ObservableHeapObject>)GetValue(PrimaryHeapProperty); }
            set { SetValue(PrimaryHeapProperty, value); }
        }

        public ObservableCollection<ObservableHeapObject> SecondaryHeap
        {
            get { return (ObservableCollection<ObservableHeapObject>)GetValue(SecondaryHeapProperty); }
            set { SetValue(SecondaryHeapProperty, value); }
        }

        public ObservableStack Stack
        {
            get { return (ObservableStack)GetValue(StackProperty); }
            set { SetValue(StackProperty, value); }
        }

        static void OnTracePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((ObjectGraph)d).OnTraceChanged((ObservableTrace)e.OldValue, (ObservableTrace)e.NewValue);
        }

        public ObservableTrace Trace
        {
            get { return (ObservableTrace)GetValue(TraceProperty); }
            set { SetValue(TraceProperty, value); }
        }

        /// <summary>
        /// The old collections are cleared before the new ones are assigned, so the views first
        /// drop the previous trace's items and then receive the new trace's items.
        /// </summary>
        private void OnTraceChanged(ObservableTrace oldValue, ObservableTrace newValue)
        {
            if (oldValue != null)
            {
                oldValue.Updating -= OnTraceUpdating;
                oldValue.Updated -= OnTraceUpdated;
            }
            PrimaryHeap = null;
            SecondaryHeap = null;
            Stack = null;
            if (newValue != null)
            {
                Stack = newValue.Stack;
                PrimaryHeap = newValue.Heap.PrimaryObjects;
                SecondaryHeap = newValue.Heap.SecondaryObjects;
                newValue.Updating += OnTraceUpdating;
                newValue.Updated += OnTraceUpdated;
            }
        }

        /// <summary>
        /// Runs before the trace changes. If the trace updates before the template has been
        /// applied, ApplyTemplate is forced here so that scrollViewer is set before its offsets are
        /// read.
        /// </summary>
        void OnTraceUpdating(object sender, EventArgs e)
        {
            if (scrollViewer == null)
            {
                ApplyTemplate();
            }
            vOffset = scrollViewer.VerticalOffset;
            hOffset = scrollViewer.HorizontalOffset;
        }

        /// <summary>
        /// Each presenter rebuilds its items; the stack presenter's ItemsUpdated event then
        /// triggers a connector refresh.
        /// </summary>
        void OnTraceUpdated(object sender, EventArgs e)
        {
            stackPresenter.InformItemsChanged();
            heapPresenter.InformItemsChanged();
        }
        public PathFigureCollection Connectors
        {
            get { return (PathFigureCollection)GetValue(ConnectorsProperty); }
            set { SetValue(ConnectorsProperty, value); }
        }

        /// <summary>
        /// Adds one arrow. A target lying left of its source gets no arrow. The second control
        /// point is the midpoint raised by 50 px: for p1=(100,200) and p2=(300,100) it is
        /// (200,100), so the curve bows upward.
        /// </summary>
        private void DrawStackConnector(Point p1, Point p2)
        {
            if (p2.X < p1.X) { return; }
            var path = new PathFigure();
            path.StartPoint = p1;
            path.Segments.Add(new BezierSegment
            {
                Point1 = p1,
                Point3 = p2,
                Point2 = new Point((p1.X + p2.X) / 2, ((p1.Y + p2.Y) / 2) - 50)
            });
            Connectors.Add(path);
        }

        /// <summary>
        /// Waits 100 ms so the presenters can create and lay out their containers, because the
        /// positions and ActualWidth values read below come from that layout.
        /// </summary>
        async void RefreshConnectors()
        {
            await Task.Delay(100);
            try
            {
                // Cleared before the settings check, so turning the arrows off removes any that
                // are already drawn.
                Connectors.Clear();
                if (!Settings.ShowReferanceArrows)
                { return; }

                foreach (var stackFrame in Stack)
                {
                    // The first child of each frame's container is a StackFrame, and its items are
                    // that frame's variables.
                    var itemsPresenter = stackPresenter.ContainerFromItem(stackFrame).GetChild<StackFrame>(0);
                    foreach (ObservableStackFrameItem item in itemsPresenter.Items)
                    {
                        // Only variables that reference a heap object get an arrow.
                        if (item.HeapObjectId.HasValue)
                        {
                            var frameworkElement = (FrameworkElement)itemsPresenter.ContainerFromItem(item);
                            if (frameworkElement != null)
                            {
                                // The start point sits near the row's right edge: left margin plus
                                // width minus 13, and height/4 above a 20 px offset. The end point
                                // is 20 px down from the heap item's origin. Both are measured
                                // against itemContainer, so they match the path's coordinate
                                // space.
                                DrawStackConnector(
                                     p1: itemContainer.GetChildPosition(frameworkElement, Margin.Left + frameworkElement.ActualWidth - 13, -1 * frameworkElement.ActualHeight / 4 + 20),
                                     p2: itemContainer.GetChildPosition(heapPresenter.GetHeapItem(item.HeapObjectId.Value), 0, 20)
                                     );

                            }
                        }
                    }
                }
            }
            catch 
            {

            }
        }

        protected override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // The template parts are cast without null checks, so the template must provide all of
            // them.
            heapPresenter = GetTemplateChild("PART_Heap") as HeapPresenter;
            stackPresenter = GetTemplateChild("PART_Stack") as StackPresenter;
            scrollViewer = GetTemplateChild("PART_ScrollViewer") as ScrollViewer;
            itemContainer = (UIElement)((ContentControl)scrollViewer).Content;            
            stackPresenter.ItemsUpdated += (s, e) => RefreshConnectors();

            var path = GetTemplateChild("PART_Path") as Path;            
            // Wrapping the existing Connectors in the geometry lets later Clear and Add calls show
            // up without assigning the path's Data again.
            path.Data = new PathGeometry { Figures = Connectors };
        }
    }
}
