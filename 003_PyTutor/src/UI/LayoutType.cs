/*
 * Chooses between touch-optimized and mouse-optimized user interface layouts by input style.
 */
namespace PyTutor.UI
{
    public enum LayoutType
    {
        TouchOptimized,
        MouseOptimized
    }
}
