/*
 * Declares an input callback carrying the presenter and text, plus selectable presenter parts.
 */
namespace PyTutor.UI.Controls
{
    public delegate void FeedInputHandler(TracesPresenter sender, string input);

    public enum TracePresenterComponent
    {
        Both,
        SourceCode,
        ObjectGraph,
        StandardOutput
    }
}
