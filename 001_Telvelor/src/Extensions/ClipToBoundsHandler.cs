/*
 * Keeps an element's Clip equal to a rectangle of its current size, so content outside its bounds
 * is hidden. Attach clips at once and again on each SizeChanged; Detach unsubscribes and drops the
 * element.
 */
using Windows.Foundation;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Media;

namespace Telvelor.Extensions
{
    public class ClipToBoundsHandler { 
        private FrameworkElement _fe; 

        public void Attach(FrameworkElement fe) { 
            _fe = fe; 
            UpdateClipGeometry(); 
            _fe.SizeChanged += new SizeChangedEventHandler(OnSizeChanged); 
        } 

        void OnSizeChanged(object sender, SizeChangedEventArgs sizeChangedEventArgs) { 
            if (_fe == null) return; 
            UpdateClipGeometry(); 
        } 

        void UpdateClipGeometry() 
        {
            // The rectangle starts at 0,0 because Clip is in the element's own coordinates: a
            // 200x100 element gets a 200x100 clip.
            _fe.Clip = new RectangleGeometry { Rect = new Rect(0, 0, _fe.ActualWidth, _fe.ActualHeight) };
        } 

        public void Detach() { 
            if (_fe == null) return; 
            // Removal works with a fresh delegate because delegates compare equal by target and
            // method.
            _fe.SizeChanged -= new SizeChangedEventHandler(OnSizeChanged); 
            _fe = null; 
        } 
    }
}
