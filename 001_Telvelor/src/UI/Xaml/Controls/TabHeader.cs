/*
 * Shows tab header items in an ItemsControl and reports a clicked or close-requested header to
 * subscribers of TabSelected and TabCloseRequest. Containers are kept in item order as they are
 * prepared and cleared, so Select(int) can mark one header as selected by index and scroll it into
 * view.
 */
using Telvelor.Extensions;
using System;
using System.Collections.Generic;
using Windows.Foundation;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;

namespace Telvelor.UI.Xaml.Controls
{
    public sealed class TabHeader : ItemsControl
    {
        /// <summary>
        /// The prepared containers in item order, so Select(int) takes the same index as Items.
        /// </summary>
        private List<TabHeaderItem> _Containers = new List<TabHeaderItem>();
        public TabHeader()
        {
            base.DefaultStyleKey = typeof(TabHeader);
        }

        /// <summary>
        /// TabHeaderItem objects serve as their own containers, so the items TabControl adds are
        /// the elements that are shown.
        /// </summary>
        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is TabHeaderItem;
        }

        protected override DependencyObject GetContainerForItemOverride()
        {
            return new TabHeaderItem();
        }

        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            base.PrepareContainerForItemOverride(element, item);
            var container = (TabHeaderItem)element;
            // The insert position is capped at the list's length so List.Insert cannot go out of
            // range. For example, if _Containers holds 1 container and the item is at index 3, it
            // is inserted at 1.
            _Containers.Insert(Math.Min(Items.IndexOf(item), _Containers.Count), container);
            container.PointerPressed += OnTabPointerPressed;
            container.CloseRequest += OnTabCloseRequest;
        }

        protected override void ClearContainerForItemOverride(DependencyObject element, object item)
        {
            base.ClearContainerForItemOverride(element, item);
            var container = (TabHeaderItem)element;
            _Containers.Remove(container);
            container.PointerPressed -= OnTabPointerPressed;
            container.CloseRequest -= OnTabCloseRequest;
        }

        /// <summary>
        /// The header is marked as selected here before subscribers hear of it. Exceptions thrown
        /// by a subscriber are caught and dropped, and the same is done for close requests.
        /// </summary>
        private void OnTabPointerPressed(object sender, PointerRoutedEventArgs e)
        {
            this.Select((TabHeaderItem)sender);

            try
            {
                if (_TabSelected != null)
                    _TabSelected((TabHeaderItem)sender);
            }
            catch (Exception) { }
        }

        private void OnTabCloseRequest(object sender, EventArgs e)
        {
            try
            {
                if (_TabCloseRequest != null)
                    _TabCloseRequest((TabHeaderItem)sender);
            }
            catch (Exception) { }
        }
        private Action<TabHeaderItem> _TabCloseRequest;
        public event Action<TabHeaderItem> TabCloseRequest
        {
            add
            {
                _TabCloseRequest += value;
            }
            remove
            {
                _TabCloseRequest -= value;
            }
        }

        private Action<TabHeaderItem> _TabSelected;
        public event Action<TabHeaderItem> TabSelected
        {
            add
            {
                _TabSelected += value;
            }
            remove
            {
                _TabSelected -= value;
            }
        }

        /// <summary>
        /// An index outside the prepared containers, such as -1, changes nothing.
        /// </summary>
        public void Select(int index)
        {
            if (index >= 0 && index < _Containers.Count)
            {
                this.Select(_Containers[index]);
            }
        }

        /// <summary>
        /// Deselects every container and then selects the given one. It then scrolls the first
        /// visual child, when that is a ScrollViewer, horizontally to the X of the header's
        /// position within the scroll content. Failures while scrolling are swallowed.
        /// </summary>
        private void Select(TabHeaderItem header)
        {
            foreach (var item in _Containers)
            {
                item.IsSelected = false;
            }
            header.IsSelected = true;
            try
            {
                var scrollviewer = VisualTreeHelper.GetChild(this, 0) as ScrollViewer;
                if (scrollviewer != null)
                {
                    var p = header.GetPosition(new Point(), (FrameworkElement)scrollviewer.Content);
                    scrollviewer.ChangeView(p.X, null, null);
                }
            }
            catch (Exception) { }
        }
    }
}
