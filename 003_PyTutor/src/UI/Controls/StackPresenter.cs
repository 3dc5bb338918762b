namespace PyTutor.UI.Controls
{
    /// <summary>
    /// The stack frames, one StackFrame per item. As a HeapItemsPresenter it reports, once layout
    /// is idle, that items given to it have been laid out, so ObjectGraph can draw its arrows.
    /// </summary>
    public class StackPresenter : HeapItemsPresenter
    {
        public StackPresenter()
        {
            this.DefaultStyleKey = typeof(StackPresenter);
        }
    }
}
