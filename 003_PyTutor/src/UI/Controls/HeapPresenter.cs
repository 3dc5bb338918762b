/*
 * Shows two heaps of Python objects side by side and draws curved arrows from heap references to
 * the objects they point at. The template's path geometry holds the Connectors figure collection,
 * so rebuilding that collection redraws the arrows. When the secondary heap's item presenter
 * reports settled items, RefreshConnectors clears the figures and walks both heaps, looking inside
 * list, tuple, set, dictionary, class and instance items for reference entries. Each target is
 * looked up first in the opposite heap, then in the same one. Arrows are drawn only while
 * Settings.ShowReferanceArrows is on, and only after the template has been applied.
 */
using Telvelor.Extensions;
using PyTutor.UI.Controls;
using PyTutor.Visualizer.ObjectModel;
using PyTutor.Visualizer.PyObject;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Windows.Foundation;
using Windows.UI.Core;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Media.Animation;
using Windows.UI.Xaml.Shapes;

namespace PyTutor.UI.Controls
{
    public sealed class HeapPresenter : Control
    {
        public static readonly DependencyProperty PrimaryHeapProperty =
            DependencyProperty.Register("PrimaryHeap", typeof(ObservableCollection<ObservableHeapObject>), typeof(HeapPresenter), new PropertyMetadata(null));

        public static readonly DependencyProperty SecondaryHeapProperty =
            DependencyProperty.Register("SecondaryHeap", typeof(ObservableCollection<ObservableHeapObject>), typeof(HeapPresenter), new PropertyMetadata(null));

        public static readonly DependencyProperty ConnectorsProperty =
            DependencyProperty.Register("Connectors", typeof(PathFigureCollection), typeof(HeapPresenter), new PropertyMetadata(null));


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

        public PathFigureCollection Connectors
        {
            get { return (PathFigureCollection)GetValue(ConnectorsProperty); }
            set { SetValue(ConnectorsProperty, value); }
        }


        /// <summary>
        /// Set while a refresh is waiting or drawing; calls arriving in that window are dropped,
        /// not queued.
        /// </summary>
        bool refreshing = false;
        HeapItemsPresenter primaryHeapUI, secondaryHeapUI;

        public HeapPresenter()
        {
            Connectors = new PathFigureCollection();
            this.DefaultStyleKey = typeof(HeapPresenter);
        }

        /// <summary>
        /// Does nothing before OnApplyTemplate has set primaryHeapUI; afterwards both item
        /// presenters are flagged so the next layout pass can raise their ItemsUpdated events.
        /// </summary>
        internal void InformItemsChanged()
        {
            if (primaryHeapUI == null)
                return;

            primaryHeapUI.InformItemsChanged();
            secondaryHeapUI.InformItemsChanged();
        }

        private void DrawCrossConnector(Point p1, Point p2)
        {
            // Cross-heap arrows are dropped when IsOrigin holds for either endpoint.
            if (p2.IsOrigin() || p1.IsOrigin())
                return;

            var figure = new PathFigure { StartPoint = p1 };
            // The curve leaves p1 toward a control point at the midpoint lifted 50 units up, for
            // example p1 (100,200) and p2 (300,100) give Point2 (200,100).
            figure.Segments.Add(new BezierSegment { Point1 = p1, Point3 = p2, Point2 = new Point((p1.X + p2.X) / 2, (p1.Y + p2.Y) / 2 - 50) });
            Connectors.Add(figure);
        }

        private void DrawConnector(Point p1, Point p2)
        {
            var figure = new PathFigure { StartPoint = p1 };
            // Same curve as the cross-heap arrow but without the IsOrigin check; used when the
            // target lies in the source's own heap.
            figure.Segments.Add(new BezierSegment { Point1 = p1, Point3 = p2, Point2 = new Point((p1.X + p2.X) / 2, (p1.Y + p2.Y) / 2 - 50) });
            Connectors.Add(figure);
        }

        private async void RefreshConnectors()
        {
            if (refreshing)
                return;

            try
            {
                refreshing = true;
                // The short delay lets layout settle before container positions are read, and the
                // flag set above keeps overlapping triggers out meanwhile.
                await Task.Delay(100);

                // Figures are cleared even when the setting is off, so turning it off erases
                // existing arrows on the next refresh.
                Connectors.Clear();

                if (Settings.ShowReferanceArrows)
                {
                    DrawConnectorsFor(PrimaryHeap, true);
                    DrawConnectorsFor(SecondaryHeap, false);
                }
            }
            catch { }
            // Any exception while drawing is swallowed; figures added before it stay, and the flag
            // is still reset so later refreshes run.
            refreshing = false;
        }

        private void DrawConnectorsFor(ObservableCollection<ObservableHeapObject> heap, bool isPrimary)
        {
            HeapItem item;
            IPythonObject pyObj;
            HeapItemsPresenter heapUI;

            if (isPrimary)
                heapUI = primaryHeapUI;
            else
                heapUI = secondaryHeapUI;

            // The index advances in step with the heap so each object is paired with its own
            // container; the first object whose HeapItem is not found ends the walk, and later
            // objects get no arrows this pass.
            int i = 0;
            foreach (var refItem in heap)
            {
                item = heapUI.ContainerFromIndex(i++).GetChild<HeapItem>(0);
                if (item == null)
                    return;

                pyObj = item.Value as IPythonObject;
                // Values that are not IPythonObject, and object types outside the cases below,
                // draw nothing.
                if (pyObj == null)
                    continue;

                switch (pyObj.ObjectType)
                {
                    case PythonObjectType.List:
                    case PythonObjectType.Tuple:
                    case PythonObjectType.Set:
                        DrawCollectionConnector(item.GetPresenter().GetChild<CollectionPresenter>(0), isPrimary);
                        break;
                    case PythonObjectType.Dictionary:
                        DrawDictionaryConnector(item.GetPresenter().GetChild<DictionaryPresenter>(0), isPrimary);
                        break;
                    case PythonObjectType.Class:
                    case PythonObjectType.ClassInstance:
                        // For classes and instances, the member dictionary is the second child of
                        // the presenter's first element.
                        DrawDictionaryConnector(item.GetPresenter().GetChild<FrameworkElement>(0).
                            GetChild<DictionaryPresenter>(1), isPrimary);
                        break;
                }
            }
        }

        /// <summary>
        /// Tries the other heap first and draws a cross-heap arrow; only when the reference is not
        /// found there is the source's own heap searched. The start uses offsets ActualWidth - 10
        /// and ActualHeight - 20 into the source element, and the end uses (0, 20) into the target.
        /// </summary>
        private void DrawConnector(PyReference pyObject, FrameworkElement primaryHeapItem, bool isPrimary)
        {
            UIElement heapItem;

            if (isPrimary)
                heapItem = GetSecondaryHeapItem(pyObject.Reference);
            else
                heapItem = GetHeapItem(pyObject.Reference);

            if (heapItem != null)
                DrawCrossConnector(this.GetChildPosition(primaryHeapItem,
                    primaryHeapItem.ActualWidth - 10, primaryHeapItem.ActualHeight - 20),
                    this.GetChildPosition(heapItem, 0, 20));
            else
            {
                if (isPrimary)
                    heapItem = GetHeapItem(pyObject.Reference);
                else
                    heapItem = GetSecondaryHeapItem(pyObject.Reference);

                if (heapItem != null)
                    DrawConnector(this.GetChildPosition(primaryHeapItem, primaryHeapItem.ActualWidth - 10, primaryHeapItem.ActualHeight - 20),
                    this.GetChildPosition(heapItem, 0, 20));
            }
        }

        private void DrawCollectionConnector(CollectionPresenter collPresenter, bool isPrimary)
        {
            FrameworkElement item;

            foreach (IPythonObject pyObj in collPresenter.Items)
            {
                // Only HeapReferance entries get arrows; entries whose container is not realized
                // are skipped.
                if (pyObj.ObjectType == PythonObjectType.HeapReferance)
                {
                    item = (FrameworkElement)collPresenter.ContainerFromItem(pyObj);
                    if (item == null)
                        continue;

                    DrawConnector((PyReference)pyObj, item, isPrimary);
                }
            }
        }

        private void DrawDictionaryConnector(DictionaryPresenter dictPresenter, bool isPrimary)
        {
            FrameworkElement item;

            int i = 0;
            foreach (dynamic pyPair in dictPresenter.Items)
            {
                item = (FrameworkElement)dictPresenter.ContainerFromIndex(i);
                // Resolved at run time, so each pair must expose a Value with an ObjectType. Pairs
                // whose container is not realized yet get no arrow.
                if (item != null && pyPair.Value.ObjectType == PythonObjectType.HeapReferance)
                    DrawConnector((PyReference)pyPair.Value, item, isPrimary);

                // Advances for every pair, including skipped ones, so it stays the index of the
                // current pair.
                i++;
            }
        }

        protected override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            var connectors = GetTemplateChild("PART_Path") as Path;
            // Figures added to Connectors later show up in this path, because the geometry holds
            // that same collection.
            connectors.Data = new PathGeometry { Figures = this.Connectors };
            primaryHeapUI = GetTemplateChild("PrimaryHeapUI") as HeapItemsPresenter;
            secondaryHeapUI = GetTemplateChild("SecondaryHeapUI") as HeapItemsPresenter;
            // Only the secondary presenter's event triggers a refresh, and that refresh redraws
            // arrows for both heaps.
            secondaryHeapUI.ItemsUpdated += (s, e) =>
            {
                RefreshConnectors();
            };
        }

        /// <summary>
        /// Linear search by RefranceId; returns the first child of the first matching item's
        /// container, or null when no item matches.
        /// </summary>
        internal UIElement GetHeapItem(uint heapId)
        {
            foreach (var item in PrimaryHeap)
                if (item.RefranceId == heapId)
                    return primaryHeapUI.ContainerFromItem(item).GetChild<UIElement>(0);

            return null;
        }

        /// <summary>
        /// Same lookup as GetHeapItem, over SecondaryHeap and its presenter.
        /// </summary>
        private UIElement GetSecondaryHeapItem(uint heapId)
        {
            foreach (var item in SecondaryHeap)
                if (item.RefranceId == heapId)
                    return secondaryHeapUI.ContainerFromItem(item).GetChild<UIElement>(0);

            return null;
        }
    }
}
