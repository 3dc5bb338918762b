using System;
using Telvelor.Extensions;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Navigation;

namespace Telvelor.ApplicationModel.Navigation
{
    /// <summary>
    /// Keeps a page's state in its frame's FrameState, under a key made from the page's depth in
    /// the back stack: SaveState fills it when the page is left, LoadState gets it back when the
    /// page is returned to.
    /// </summary>
    public class NavigationHelper
    {
        private readonly Page _Page;
        private string _PageKey;

        public NavigationHelper(Page page)
        {
            _Page = page;
        }

        public event SaveStateEventHandler SaveState;

        /// <summary>
        /// Gets null on a new navigation, the saved state (if any) on back, forward or refresh.
        /// </summary>
        public event Action<PageState> LoadState;

        public void OnNavigatedTo(NavigationEventArgs e)
        {
            var frameState = SuspensionManager.SessionStateForFrame(_Page.Frame);
            _PageKey = "Page-" + _Page.Frame.BackStackDepth;
            PageState pageState = null;

            if (e.NavigationMode == NavigationMode.New)
            {
                // A new navigation drops the forward history, so the states kept for this depth
                // and deeper belong to pages that can no longer be reached.
                var depth = _Page.Frame.BackStackDepth;
                while (frameState.Remove("Page-" + depth))
                {
                    depth++;
                }
            }
            else
            {
                pageState = frameState.GetOrDefault(_PageKey);
            }

            if (LoadState != null)
            {
                LoadState(pageState);
            }
        }

        public void OnNavigatedFrom(NavigationEventArgs e)
        {
            var pageState = new PageState();
            if (SaveState != null)
            {
                SaveState(pageState);
            }
            SuspensionManager.SessionStateForFrame(_Page.Frame)[_PageKey] = pageState;
        }

        public void GoBack()
        {
            var frame = _Page.Frame;
            if (frame != null && frame.CanGoBack)
            {
                frame.GoBack();
            }
        }
    }
}
