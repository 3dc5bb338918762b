using System.Collections.Generic;
using Windows.UI.ViewManagement;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;

namespace Telvelor.ApplicationModel.Navigation
{
    /// <summary>
    /// Keeps one FrameState per frame for the session. A registered frame's state is kept under its
    /// key plus the id of the view it is in, so frames of two views never share one; a frame that
    /// was never registered gets a state of its own when first asked.
    /// </summary>
    public static class SuspensionManager
    {
        private static readonly Dictionary<string, FrameState> _SessionState = new Dictionary<string, FrameState>();

        private static readonly DependencyProperty FrameStateProperty =
            DependencyProperty.RegisterAttached("FrameState", typeof(FrameState), typeof(SuspensionManager), new PropertyMetadata(null));

        /// <summary>
        /// Call on the frame's UI thread. Registering again under the same key and view hands the
        /// frame the state kept there before.
        /// </summary>
        public static void RegisterFrame(Frame frame, string sessionStateKey)
        {
            var key = sessionStateKey + ApplicationView.GetForCurrentView().Id;
            FrameState frameState;
            lock (_SessionState)
            {
                if (!_SessionState.TryGetValue(key, out frameState))
                {
                    frameState = new FrameState();
                    _SessionState[key] = frameState;
                }
            }
            frame.SetValue(FrameStateProperty, frameState);
        }

        public static FrameState SessionStateForFrame(Frame frame)
        {
            var frameState = (FrameState)frame.GetValue(FrameStateProperty);
            if (frameState == null)
            {
                frameState = new FrameState();
                frame.SetValue(FrameStateProperty, frameState);
            }
            return frameState;
        }
    }
}
